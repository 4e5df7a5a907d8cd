/// <summary>
/// Sorts notes in place by head time, using quicksort around the middle element. Notes with equal
/// times may swap, so their original order is not kept.
/// </summary>
public static class Sort
{
    /// <summary> 노트를 시간 순으로 정렬합니다. </summary>
    public static void QuickSort(Note[] notes)
    {
        QuickSort(notes, 0, notes.Length - 1);
    }

    private static void QuickSort(Note[] notes, int left, int right)
    {
        if (left >= right)
        {
            return;
        }

        // Because the pivot value is in the range, each inner scan stops at or before it and never
        // leaves the range.
        double pivot = notes[(left + right) / 2].data.headMilliSec;
        int i = left, j = right;
        while (i <= j)
        {
            while (notes[i].data.headMilliSec < pivot) i++;
            while (notes[j].data.headMilliSec > pivot) j--;
            if (i <= j)
            {
                Note temp = notes[i];
                notes[i] = notes[j];
                notes[j] = temp;
                i++;
                j--;
            }
        }

        // After the loop j < i, so the two recursive ranges leave out the elements already
        // settled.
        QuickSort(notes, left, j);
        QuickSort(notes, i, right);
    }
}
