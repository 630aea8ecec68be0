using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The player's saved data: owned and worn items, world locks, one record per level keyed by scene
/// build index, achievement status (1.0 is unlocked), wallet, sound, graphics quality and the social
/// plug flags. It travels as one JsonFx string through PlatformTools (GetInventory / WriteInventory).
/// </summary>
public class InventoryManager {
	
	/// <summary>
	/// One level's record. A level is locked until progress opens it.
	/// </summary>
	public class LevelRecord {
		public bool Completed { get; set; }
		public bool CoinsCollected { get; set; }
		public bool Secret { get; set; }
		public int Score { get; set; }
		public int Rank { get; set; }
		public bool Locked { get; set; }
		
		public LevelRecord() {
			Locked = true;
		}
	}
	
	/// <summary>
	/// Everything that is saved, in the form the serializer writes. Items map to their worn flag; a
	/// world without an entry is locked.
	/// </summary>
	public class SaveData {
		public Dictionary<string, bool> Owned { get; set; }
		public Dictionary<int, bool> WorldLocks { get; set; }
		public Dictionary<int, LevelRecord> Levels { get; set; }
		public Dictionary<string, float> Achievements { get; set; }
		public int Wallet { get; set; }
		public bool SoundOn { get; set; }
		public PlatformTools.GraphicsQuality GraphicsQuality { get; set; }
		public bool FacebookPlugUsed { get; set; }
		public bool GooglePlusPlugUsed { get; set; }
		
		public SaveData() {
			Owned = new Dictionary<string, bool>();
			WorldLocks = new Dictionary<int, bool>();
			Levels = new Dictionary<int, LevelRecord>();
			Achievements = new Dictionary<string, float>();
			SoundOn = true;
			GraphicsQuality = PlatformTools.GraphicsQuality.High;
		}
	}
	
	private static volatile InventoryManager _instance;
	private static object _lock = new object();
	
	private SaveData data = new SaveData();
	
	public static InventoryManager Instance {
		get {
			if(_instance == null) {
				lock(_lock) {
					if(_instance == null) {
						_instance = new InventoryManager();
					}
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Wipes the progress: items, level records, achievements and wallet. World locks (bought worlds)
	/// and the settings stay.
	/// </summary>
	public void Reset() {
		data.Owned.Clear();
		data.Levels.Clear();
		data.Achievements.Clear();
		data.Wallet = 0;
	}
	
	public string SerializeInventory() {
		return JsonWriter.Serialize(data);
	}
	
	/// <summary>
	/// Replaces the data with a string written by SerializeInventory.
	/// </summary>
	public void LoadInventory(string inventory) {
		data = JsonReader.Deserialize<SaveData>(inventory);
	}
	
	public void Save() {
		PlatformTools.Instance.WriteInventory(SerializeInventory());
	}
	
	/// <summary>
	/// Owns the item; equipped tells whether it is worn.
	/// </summary>
	public void SetOwned(string item, bool equipped) {
		data.Owned[item] = equipped;
	}
	
	public bool GetOwned(string item) {
		return data.Owned.ContainsKey(item);
	}
	
	public bool GetEquipped(string item) {
		bool equipped;
		return data.Owned.TryGetValue(item, out equipped) && equipped;
	}
	
	/// <summary>
	/// Every owned item with its worn flag (a bool) as the value.
	/// </summary>
	public Dictionary<string, object> GetOwnedItems() {
		Dictionary<string, object> items = new Dictionary<string, object>();
		foreach(KeyValuePair<string, bool> item in data.Owned) {
			items[item.Key] = item.Value;
		}
		return items;
	}
	
	public void SetWorldLock(int world, bool locked) {
		data.WorldLocks[world] = locked;
	}
	
	public bool GetWorldLock(int world) {
		bool locked;
		return !data.WorldLocks.TryGetValue(world, out locked) || locked;
	}
	
	private LevelRecord GetRecord(int sceneIndex) {
		LevelRecord record;
		if(!data.Levels.TryGetValue(sceneIndex, out record)) {
			record = new LevelRecord();
			data.Levels[sceneIndex] = record;
		}
		return record;
	}
	
	private LevelRecord FindRecord(int sceneIndex) {
		LevelRecord record;
		data.Levels.TryGetValue(sceneIndex, out record);
		return record;
	}
	
	public void SetLevelCompleted(int sceneIndex, bool completed) {
		GetRecord(sceneIndex).Completed = completed;
	}
	
	public bool GetLevelCompleted(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record != null && record.Completed;
	}
	
	public void SetLevelCoinsCollected(int sceneIndex, bool collected) {
		GetRecord(sceneIndex).CoinsCollected = collected;
	}
	
	public bool GetLevelCoinsCollected(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record != null && record.CoinsCollected;
	}
	
	public void SetLevelSecret(int sceneIndex, bool collected) {
		GetRecord(sceneIndex).Secret = collected;
	}
	
	public bool GetLevelSecret(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record != null && record.Secret;
	}
	
	public void SetLevelScore(int sceneIndex, int score) {
		GetRecord(sceneIndex).Score = score;
	}
	
	public int GetLevelScore(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record == null ? 0 : record.Score;
	}
	
	/// <summary>
	/// The rank as (int)GameProgression.Rank.
	/// </summary>
	public void SetLevelRank(int sceneIndex, int rank) {
		GetRecord(sceneIndex).Rank = rank;
	}
	
	public int GetLevelRank(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record == null ? 0 : record.Rank;
	}
	
	public void SetLevelLocked(int sceneIndex, bool locked) {
		GetRecord(sceneIndex).Locked = locked;
	}
	
	public bool GetLevelLocked(int sceneIndex) {
		LevelRecord record = FindRecord(sceneIndex);
		return record == null || record.Locked;
	}
	
	/// <summary>
	/// Status of an achievement by id: 1.0 is unlocked, a fraction is progress, 0 when never set.
	/// </summary>
	public float GetAchievementStatus(string name) {
		float status;
		data.Achievements.TryGetValue(name, out status);
		return status;
	}
	
	public void SetAchievementStatus(string name, float status) {
		data.Achievements[name] = status;
	}
	
	public void AwardPoints(int points) {
		data.Wallet += points;
	}
	
	public int GetWallet() {
		return data.Wallet;
	}
	
	public bool GetSoundOn() {
		return data.SoundOn;
	}
	
	public void SetSoundOn(bool soundOn) {
		data.SoundOn = soundOn;
	}
	
	public PlatformTools.GraphicsQuality GetGraphicsQuality() {
		return data.GraphicsQuality;
	}
	
	public bool GetFacebookPlugUsed() {
		return data.FacebookPlugUsed;
	}
	
	public bool GeGooglePlusPlugUsed() {
		return data.GooglePlusPlugUsed;
	}
}
