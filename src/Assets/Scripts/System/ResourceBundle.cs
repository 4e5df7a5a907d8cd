/*
 * Asset holding cards, gear prefabs per skin, voices, member sprites and backgrounds. Init builds
 * lookups by name for the last three and must run before their getters are used. Cards and gears
 * are searched one by one on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceBundle : ScriptableObject
{
	[Serializable]
	public class GearAudio
	{
		public AudioClip perfectPlay;
		public AudioClip fullCombo;
	}

	[Serializable]
	public class GearBundle
	{
		public SKIN_MEMBER skin;
		public GearBack gearBack;
		public GearBase gearBase;
		public GearAudio audio;
	}

	[SerializeField] private Card[] cards;
	[SerializeField] private GearBundle[] gears;
	[SerializeField] private AudioClip[] voices;
	[SerializeField] private Sprite[] memberSprites;
	[SerializeField] private Sprite[] backgrounds;

	private Dictionary<string, AudioClip> voiceTable;
	private Dictionary<string, Sprite> memberTable;
	private Dictionary<string, Sprite> backgroundTable;

	public void Init()
	{
		voiceTable = new Dictionary<string, AudioClip>();
		// A later asset with the same name overwrites an earlier one, so the last one wins.
		foreach (AudioClip voice in voices) voiceTable[voice.name] = voice;

		memberTable = new Dictionary<string, Sprite>();
		foreach (Sprite sprite in memberSprites) memberTable[sprite.name] = sprite;

		backgroundTable = new Dictionary<string, Sprite>();
		foreach (Sprite sprite in backgrounds) backgroundTable[sprite.name] = sprite;
	}

	public Card GetCard(CARD id, int level)
	{
		// Returns null when no card matches both id and level.
		return Array.Find(cards, card => card.id == id && card.level == level);
	}

	public GearBundle GetGearBundle(SKIN_MEMBER skin)
	{
		// Returns the first gear for the skin, or null if there is none.
		return Array.Find(gears, gear => gear.skin == skin);
	}

	public AudioClip GetVoice(string name)
	{
		// A missing name gives null instead of throwing.
		voiceTable.TryGetValue(name, out AudioClip voice);
		return voice;
	}

	public Sprite GetMemberSprite(string name)
	{
		memberTable.TryGetValue(name, out Sprite sprite);
		return sprite;
	}

	public Sprite GetBackground(string name)
	{
		backgroundTable.TryGetValue(name, out Sprite sprite);
		return sprite;
	}
}
