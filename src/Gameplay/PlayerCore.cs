/*
 * Holds one player's settings and inventory, each built lazily on first property access. Reaching
 * the main settings store creates it together with ten per-preset stores, while the customization
 * store is created on its own. The inventory getter first ensures settings exist, then fetches the
 * inventory mapped to this object's session key. The inventory keeps owned item IDs and resources,
 * answers ownership and affordability questions, spends requirements and reports purchases to
 * achievement stats. It saves and loads itself through the player's main settings store under the
 * "inventory" key.
 */
using System;
using System.Collections.Generic;
using Gameplay.Resources.Utilities;
using Customization;
using UnityEngine;

namespace Gameplay
{
	public class PlayerCore
	{
		public List<Resource> resources = new List<Resource>();
		
		private Inventory cache_Inventory;
		private PreffsController cache_PreffsController;
		private PreffsController cache_CustomizationPreffsController;
		private readonly List<PreffsController> cache_PresetPreffs = new List<PreffsController>();

		[NonSerialized]
		private bool	preffscInicialized;
		[NonSerialized]
		private bool	customizationInicialized;
		[NonSerialized]
		private bool	inventoryInicialized;

		/// <summary>
		/// -1 marks a key that has not been drawn yet. The getter replaces it once and keeps it for
		/// this object's lifetime.
		/// </summary>
		private int _sessionKey = -1;
		public int sessionKey { get {
				// Random.Range with int bounds excludes the maximum and never yields -1, so the
				// loop runs once. The resulting key indexes the static inventory map.
				while(_sessionKey == -1)
						_sessionKey = UnityEngine.Random.Range(0, int.MaxValue);
				return _sessionKey; } }
		
		private string m_key = "default";
		public virtual string key {
			get { return m_key; }
			private set { m_key = value; }
		}

		private int _currentPreset;

		/// <summary>
		/// The getter reads the store on every get, so a value written straight to "CurrentPreset"
		/// is picked up. An unset key reads as 0, and the store keeps that 0.
		/// </summary>
		public int currentPreset
		{
			get
			{
				if(!preffscInicialized)
					InicializePreffs();
				_currentPreset = cache_PreffsController.Int.Get("CurrentPreset", 0);
				return _currentPreset;
			}
			set
			{
				_currentPreset = value;
				preffsController.Int.Set("CurrentPreset", _currentPreset);
			}
		}

		public Inventory inventory
		{
			get
			{
				if(!preffscInicialized)
					InicializePreffs();
				// Settings are ensured before the inventory, so both exist once this returns.
				if(!inventoryInicialized)
					InicializeInventory();
			
				return cache_Inventory;
			}
		}
		
		public PreffsController preffsController
		{
			get
			{
				if(!preffscInicialized)
					InicializePreffs();
				return cache_PreffsController;
			}
		}
		
		public PreffsController customizationPreffsController
		{
			get
			{
				if(!customizationInicialized)
					InicializeCustomizationPreffs();
				return cache_CustomizationPreffsController;
			}
		}

		/// <summary>
		/// The index must be 0 to 9, and the list must already be filled by preffsController,
		/// currentPreset or inventory. Before that the list is empty and any index throws.
		/// </summary>
		public PreffsController GetPresetPreffs(int index)
		{
			return cache_PresetPreffs[index];
		}

		public PreffsController GetCurrentPresetPreffs()
		{
			// Going through currentPreset triggers initialization, so this works on first use. A
			// stored preset outside 0 to 9 throws.
			return cache_PresetPreffs[currentPreset];
		}
		
		/// <summary>
		/// Reads 0 until settings are initialized and 10 afterwards.
		/// </summary>
		public int PresetPreffsCount
		{
			get
			{
				return cache_PresetPreffs.Count;
			}
		}
		
		private void InicializePreffs()		
		{
			// Exactly ten preset stores are created, each an independent in-memory controller with
			// its own data.
			for(int i = 0; i < 10; i ++)
				cache_PresetPreffs.Add(PreffsController.GetNewPreffsController());
			cache_PreffsController = PreffsController.GetNewPreffsController();
			_currentPreset = cache_PreffsController.Int.Get("CurrentPreset", 0);
			preffscInicialized = true;
		}
		
		private void InicializeCustomizationPreffs()
		{
			cache_CustomizationPreffsController = PreffsController.GetNewPreffsController();
			customizationInicialized = true;
		}
		
		private void InicializeInventory()
		{
			// Returns the existing inventory if this session key was mapped before.
			cache_Inventory = Inventory.MapPlayer(this);
			inventoryInicialized = true;
		}
	}

	/// <summary>
	/// Per-session ownership and resource state for one PlayerCore. The constructor is private, so
	/// instances come only from MapPlayer.
	/// </summary>
	public class Inventory
	{
		private PlayerCore player;

		/// <summary>
		/// Owned item IDs are kept as MyID.ToString() strings, and the set ignores duplicates.
		/// </summary>
		HashSet<string> possesedItems = new HashSet<string>();
	
		public List<Resource> resources = new List<Resource>();
	
		Inventory(PlayerCore player)
		{
			this.player = player;
		}
	
		/// <summary>
		/// The map is static, so it outlives PlayerCore instances. It holds exactly one Inventory
		/// per session key.
		/// </summary>
		static Dictionary<int, Inventory> inventories = new Dictionary<int, Inventory>();
	
		public bool InInventory(IItemCore item)
		{
			var mItem = item as MonoItem;
			var cItem = item as Customization.Car.CarPerformanceItem;
		
			// Free items count as owned without being in the set, for both MonoItem and
			// CarPerformanceItem.
			if(mItem != null && mItem.isFree)
				return true;
			if(cItem != null && cItem.isFree)
				return true;

			string s = item.itemCore.MyID.ToString();
		
			return possesedItems.Contains(s);
		}
	
		public void AddToInventory(IItemCore item)
		{
			// Adding an ID that is already owned leaves the set unchanged, but the achievement
			// call below still runs.
			possesedItems.Add(item.itemCore.MyID.ToString());
			// Performance items report a car level by car ID, MonoItems report a car unlock, and
			// other item types only join the set. Both calls take MyID.value, while the set stores
			// MyID.ToString().
			if(item is Customization.Car.CarPerformanceItem) {
				string newLevelID = item.itemCore.MyID.value;
				Singleton<AchievementStatsProxy>.Instance.UpdateCarLevel((player as Player).profile.UID, (item as Customization.Car.CarPerformanceItem).carID, newLevelID);
			}
			else if(item is MonoItem) {
				string ID = item.itemCore.MyID.value;
				Singleton<AchievementStatsProxy>.Instance.UnlockCar((player as Player).profile.UID, ID);
			}
		}
	
		public void SpendRequirements(ResourceRequirement[] expenses)
		{
			// Every requirement is handed to every resource, and Resource.Spend decides which one
			// deducts. No affordability check happens here; IsAffordable is the separate check.
			for(int r = 0; r < expenses.Length; r ++)
			{
				for(int p = 0; p < resources.Count; p ++)
				{
					resources[p].Spend(expenses[r]);
				}
			}
		}
	
		public bool IsAffordable(IBuyable item)
		{
			var reqs = item.requirements;

			for(int i = 0; i < reqs.Length; i ++)
			{
				var requirement = reqs[i];
				// Only the first resource suitable for a requirement is checked. An item with no
				// requirements is always affordable.
				var finded = resources.Find(x => x.IsSuitable(requirement));
			
				if(finded == null) {
					Debux.Log("resource not finded");
					return false;
				}
				else if(!finded.IsAffordable(requirement)) {
					Debux.Log("not affordable");
					return false;
				}
			}
			return true;
		}
	
		public void Load()
		{
			// The key gets the controller's current prefix and preset ID, so Save and Load must
			// run under the same ones. A missing key yields an empty array.
			string[] items = player.preffsController.StringTab.Get("inventory");

			// Clearing first makes Load replace ownership rather than merge with it.
			possesedItems.Clear();
		
			foreach(string s in items)
			{
				possesedItems.Add(s);
			}
		
			foreach(Resource r in resources)
			{
				r.Load();
			}
		}

		public void Save()
		{
			List<string> list = new List<string>(possesedItems.Count);
			foreach(string s in possesedItems)
			{
				list.Add(s.ToString());
			}
			// IDs are stored as one ';'-joined string, so an ID containing ';' comes back split
			// into several.
			player.preffsController.StringTab.Set("inventory", list.ToArray());
		
			foreach(Resource r in resources)
			{
				r.Save();
			}
		}
	
		public static Inventory MapPlayer(PlayerCore player)
		{
			if(inventories.ContainsKey(player.sessionKey))
				return inventories[player.sessionKey];
		
			var inventory = new Inventory(player);
			inventories.Add(player.sessionKey, inventory);
			Debux.Log("mapped inventory: "+ player.key);
			return inventory;
		}
	}
}
