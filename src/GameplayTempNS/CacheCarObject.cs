/*
 * Bakes cars into hidden GameObjects that survive scene loads, and later turns them into playable
 * vehicles. CacheCar bakes a customization, optionally from a temporary prefab instance, and
 * stores the result in a MonoCache, which destroys any previous object and deactivates the new
 * one. InstantiateCascheVehicle clones a cached object, copies renderer property blocks and
 * destroys the cache. SetupForGameplay chains these steps for one player and falls back to the
 * default car when no per-player cache exists.
 */
namespace GameplayTempNS
{
	using System.Collections.Generic;
	using UnityEngine;

	using Gameplay;

	using Customization.Car;

	public class MonoCache {
		private GameObject _cache;
		public GameObject Cache
		{
			get { return _cache; }
			set
			{
				// Assigning destroys any object already held, so each slot owns one baked car. The
				// value must not be null, because it is deactivated and marked to survive scene
				// loads.
				if (this._cache != null)
				{
					GameObject.Destroy(this._cache);
				}
				this._cache = value;
				this._cache.SetActive(false);
				GameObject.DontDestroyOnLoad(this._cache);
			}
		}
	}

	public static class CarCacheManager
	{
		public static List<MonoCache> gameplayCars = new List<MonoCache>();
		public static MonoCache gameplayCar = new MonoCache();
		public static MonoCache ghostOrOpponentCar = new MonoCache();
		public static MonoCache advertCar = new MonoCache();
		
		private static bool _carLoadedWithoutMainMenu = true;

		public static bool carLoadedWithoutMainMenu {
			get
			{
				// Reading this while the main menu scene is active latches it to false; only the
				// setter can turn it back on.
				if (ScenesController.isMainMenu) {
					_carLoadedWithoutMainMenu = false;
				}
				return _carLoadedWithoutMainMenu;
			}
			set
			{
				_carLoadedWithoutMainMenu = value;
			}
		}

		public static void CacheCar(CarCustomization carCustomization, MonoCache target, bool psyhics, bool isPrefab, bool ghost, Player player = null)
	    {
	        CarCustomization instance = null;
	        CarCustomization cc = carCustomization;
	        
        	// A prefab source is instantiated, activated and loaded with fresh preferences, so the
        	// bake reads a configured car. The temporary copy is destroyed once the bake is done.
        	if (isPrefab == true)
        	{
        		instance = GameObject.Instantiate(carCustomization.gameObject).GetComponent<CarCustomization>();
        		
        		instance.gameObject.SetActive(true);
        		instance.Load(PreffsController.GetNewPreffsController());
        		
        		cc = instance;
        	}

        	target.Cache = CarBakeController.Bake(cc.monoItem, psyhics, ghost, player);
        	
	        if (instance != null)
	        {
	            GameObject.Destroy(instance.gameObject);
	        }
	    }
		
		public static void CacheDefaultCar()
		{
		    CacheCar(GlobalAssets.instance.defaultCar, CarCacheManager.gameplayCar, true, true, false);
		}
		
		public static GameObject CachePlayerCar(Player player)
		{
			MonoCache playerCarCache = new MonoCache();

			CarCustomization customization = player.carCustomizationInstance;

			CarCacheManager.CacheCar (customization, playerCarCache, true, false, false, player);

			// The new cache is appended, but the return reads index playerId, so players must be
			// cached in playerId order starting at 0.
			CarCacheManager.gameplayCars.Add (playerCarCache);

			return CarCacheManager.gameplayCars [player.playerId].Cache;
		}
	
		public static GameObject CacheFromSource(MonoCache target, bool psyhics, bool ghost)
		{
			CarCustomization source = GlobalAssets.instance.defaultCar;

			CarCacheManager.CacheCar(source, target, psyhics, true, ghost);
			
			return target.Cache;
		}
	
		public static GameObject CacheGhostOrOpponentCar(bool psyhics)
		{
			return CarCacheManager.CacheFromSource (CarCacheManager.ghostOrOpponentCar, psyhics, true);
		}
		
		public static DZVehicleController InstantiateCascheVehicle(MonoCache source)
		{
			GameObject result = GameObject.Instantiate (source.Cache.gameObject);
			
			DZVehicleController target = result.GetComponent<DZVehicleController>();

			// Property blocks are copied by index, which relies on source and clone listing their
			// renderers (inactive ones included) in the same hierarchy order.
			MeshRenderer[] meshRenderers       = source.Cache.gameObject.transform.GetComponentsInChildren<MeshRenderer>(true);
			MeshRenderer[] meshRenderersResult = result.transform.GetComponentsInChildren<MeshRenderer>(true);
			
			for (int i = 0; i < meshRenderers.Length; i++) {
				MaterialPropertyBlock mpb = new MaterialPropertyBlock();

				meshRenderers[i].GetPropertyBlock(mpb);

				meshRenderersResult[i].SetPropertyBlock(mpb);
			}
			
			// The cache is destroyed after cloning, so each cached car yields one vehicle. The
			// clone stays inactive until PlayerCar.Setup activates it.
			GameObject.Destroy(source.Cache);
			
			return target;
		}
		
		public static void DestroyCachedVehicles()
		{
			// Destroys at most the first four cached cars, limited by both the player count and
			// the list length.
			for (int i = 0; i < Mathf.Min (GameplayController.players.Count, 4); i++) {
				if (i < gameplayCars.Count) {
					GameObject.Destroy (gameplayCars [i].Cache);
				}
			}
		}

		public static void SetupForGameplay(int playerID)
		{
			// Used when no per-player cache exists, for example when gameplay starts without the
			// menu; the default car is baked unless it already is, and used instead.
			if (CarCacheManager.gameplayCars.Count == 0) {
			    if (CarCacheManager.gameplayCar == null || CarCacheManager.gameplayCar.Cache == null) {
					CarCacheManager.carLoadedWithoutMainMenu = true;
					CarCacheManager.CacheDefaultCar();
				}
				GameplayController.MapPlayer(playerID).playerCar.Setup(CarCacheManager.InstantiateCascheVehicle(CarCacheManager.gameplayCar));
				return;
			}
			
			// playerID must index gameplayCars, which follows the order built by CachePlayerCar.
			GameplayController.MapPlayer(playerID).playerCar.Setup(CarCacheManager.InstantiateCascheVehicle(CarCacheManager.gameplayCars[playerID]));
		}
	}
}
