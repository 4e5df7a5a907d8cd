using Random = UnityEngine.Random;

public static class Tool
{
	/// <summary> 임의의 두 칸을 times번 맞바꿉니다. </summary>
	public static void Shuffle<T>(T[] array, int times)
	{
		for (int i = 0; i < times; i++)
		{
			int a = Random.Range(0, array.Length);
			int b = Random.Range(0, array.Length);
			T temp = array[a];
			array[a] = array[b];
			array[b] = temp;
		}
	}
}
