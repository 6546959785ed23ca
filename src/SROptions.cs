/*
 * Holds a single shared set of developer commands and switches that act directly on the running
 * scene. Commands spawn debug objects, restart a run, clear saved prefs, pick a split-screen
 * player count or apply a post-processing preset, which all four graphics commands route through
 * SetupGraphics. The cheat switches only read and write GlobalOptions statics. The player-car and
 * scenery switches look up their objects by name and cache them, and their setters flip the
 * current active state rather than apply the value passed in.
 */
using System;
using System.Linq;
using UnityEngine;
using System.ComponentModel;
using Gameplay;
using UnityEngine.PostProcessing;

public class SROptions
{
	public event SROptionsPropertyChanged PropertyChanged;
	/// <summary>
	/// Created once when the type initialises; Current always returns this same instance.
	/// </summary>
	static readonly SROptions _current = new SROptions();
	public static SROptions Current
	{
		get
		{
			return _current;
		}
	}

	/// <summary>
	/// Raises the event only when a handler is attached; none of the setters in this class call it.
	/// </summary>
	public void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, propertyName);
		}
	}

	#region Properties

	[Category("Debug")]
	public void InstantiatePrefab()
	{
		// Acts only during gameplay and spawns the model 5 units ahead of the first vehicle
		// controller found, with the same rotation.
		if (GameplayController.inGamePlay)
		{
			var player = UnityEngine.Object.FindObjectOfType<DZVehicleController>().transform;
			var prefab = Resources.Load("CarModelDebug", typeof(GameObject));
			UnityEngine.Object.Instantiate(prefab, player.position + player.forward * 5f, player.rotation);
		}
	}

	[Category("ForceFeedback")]
	public void ForceFeedbackWheelEditor()
	{
		// Unity appends "(Clone)" to instantiated copies, so this lookup finds an editor spawned
		// earlier and stops a second one from being created.
		if (GameObject.Find("WheelEditorObject(Clone)") == null)
		{
			UnityEngine.Object.Instantiate(Resources.Load("WheelEditorObject", typeof(GameObject)), Vector3.zero, Quaternion.identity);

			SRDebug.Instance.HideDebugPanel();
		}
	}

	[Category("Cheats")]
	public void Restart()
	{
		if (GameplayController.inGamePlay)
		{
			GameplayController.Restart();
		}
	}

	GameObject[] PlayerCar;

	[Category("Graphics")]
	public bool HidePlayerCars
	{

		get
		{
			// The cache is dropped only when it holds no living car (none found yet, or a new race),
			// so hidden cars stay found; the state shown is taken from the first match only.
			if (PlayerCar != null && PlayerCar.All(x => x == null))
				PlayerCar = null;
			PlayerCar = PlayerCar ?? UnityEngine.Object.FindObjectsOfType<GameObject>().Where(x => x.name == "baked car(Clone)").ToArray();

			if (PlayerCar != null && PlayerCar.Length > 0)
			{
				return !PlayerCar[0].gameObject.activeSelf;
			}

			return false;
		}

		set
		{
			// Reuses the array from the last read, ignores value and flips each car's own state.
			// For example, with two cars hidden, setting true shows both, and cars in mixed states
			// stay mixed.
			PlayerCar = PlayerCar ?? UnityEngine.Object.FindObjectsOfType<GameObject>().Where(x => x.name == "baked car(Clone)").ToArray();

			if (PlayerCar != null && PlayerCar.Length > 0)
			{
				foreach (var item in PlayerCar)
				{
					item.SetActive(!item.activeSelf);
				}
			}
		}
	}

	/// <summary>
	/// level indexes the split-screen manager's QualityProfiles (0 extreme to 3 potato), and
	/// players with no camera (in the menu) are skipped. Every preset passes false, so motion blur is always turned
	/// off.
	/// </summary>
	void SetupGraphics(int level, bool motionBlur)
	{
		foreach (var item in GameplayController.players)
		{
			if (item.playerCamera != null)
			{
				var postProcessing = item.playerCamera.GetComponentInChildren<PostProcessingBehaviour>();
				if (postProcessing != null)
					postProcessing.profile = GlobalAssets.instance.splitScreenManager.QualityProfiles[level];
				item.playerCamera.GetComponentInChildren<AmplifyMotionEffect>().enabled = motionBlur;
			}
		}
	}

	[Category("Graphics")]
	public void ExtremeGraphics()
	{
		SetupGraphics(0, false);

	}
	[Category("Graphics")]
	public void MediumGraphics()
	{
		SetupGraphics(1, false);
	}
	[Category("Graphics")]
	public void LowGraphics()
	{
		SetupGraphics(2, false);
	}
	[Category("Graphics")]
	public void PotatoGraphics()
	{
		SetupGraphics(3, false);
	}

	[Category("SplitScreen")]
	public void SetTwoPlayers()
	{
		// The count goes straight to the split-screen manager, so 2, 3 and 4 are the only counts
		// reachable from here.
		GlobalAssets.instance.splitScreenManager.SetPlayers(2);
	}

	[Category("SplitScreen")]
	public void SetThreePlayers()
	{
		GlobalAssets.instance.splitScreenManager.SetPlayers(3);
	}

	[Category("SplitScreen")]
	public void SetFourPlayers()
	{
		GlobalAssets.instance.splitScreenManager.SetPlayers(4);
	}

	[Category("Cheats")]
	public void ClearPlayerPrefs()
	{
		Debux.Log("Clearing PlayerPrefs");
		// Deletes every saved key, not just debug ones.
		PlayerPrefs.DeleteAll();
	}

	[Category("Cheats")]
	public bool timerDisabled
	{
		get
		{
			// Holds no state of its own; the value lives in GlobalOptions.
			return GlobalOptions.timerDisabled;
		}
		set
		{
			GlobalOptions.timerDisabled = value;
		}
	}

	[Category("Cheats")]
	public bool fastTime
	{
		get
		{
			return GlobalOptions.fastTime;
		}
		set
		{
			GlobalOptions.fastTime = value;
		}
	}

	[Category("Cheats")]
	public bool unlockAll
	{
		get
		{
			return GlobalOptions.unlockAll;
		}
		set
		{
			GlobalOptions.unlockAll = value;
		}
	}
	#endregion

	GameObject grassRoot;

	[Category("Enviro")]
	public bool Grass
	{

		get
		{
			// If the root is missing, Unity's bool conversion is false, the cache is cleared and
			// the next access searches again.
			grassRoot = grassRoot ?? GameObject.Find("Grass");

			if (grassRoot)
			{
				return grassRoot.activeSelf;
			}
			grassRoot = null;

			return false;
		}

		set
		{
			// Toggles regardless of value, so setting the same value twice shows and then hides
			// the grass.
			grassRoot = grassRoot ?? GameObject.Find("Grass");

			if (grassRoot)
			{
				grassRoot.SetActive(!grassRoot.activeSelf);
			}
		}
	}

	GameObject _humansRoot;

	[Category("Enviro")]
	public bool Humans
	{

		get
		{
			// Same cached lookup and flip-on-set pattern as Grass, for the root named Humans.
			_humansRoot = _humansRoot ?? GameObject.Find("Humans");

			if (_humansRoot)
			{
				return _humansRoot.activeSelf;
			}
			_humansRoot = null;

			return false;
		}

		set
		{
			_humansRoot = _humansRoot ?? GameObject.Find("Humans");

			if (_humansRoot)
			{
				_humansRoot.SetActive(!_humansRoot.activeSelf);
			}
		}
	}

	GameObject _foliageRoot;

	[Category("Enviro")]
	public bool Foliage
	{

		get
		{
			// Same pattern as Grass, for the root named Foliage.
			_foliageRoot = _foliageRoot ?? GameObject.Find("Foliage");

			if (_foliageRoot)
			{
				return _foliageRoot.activeSelf;
			}
			_foliageRoot = null;

			return false;
		}

		set
		{
			_foliageRoot = _foliageRoot ?? GameObject.Find("Foliage");

			if (_foliageRoot)
			{
				_foliageRoot.SetActive(!_foliageRoot.activeSelf);
			}
		}
	}

	GameObject _carsRoot;

	[Category("Enviro")]
	public bool Cars
	{

		get
		{
			// Same pattern as Grass, for the root named Cars, which is separate from the player
			// cars above.
			_carsRoot = _carsRoot ?? GameObject.Find("Cars");

			if (_carsRoot)
			{
				return _carsRoot.activeSelf;
			}
			_carsRoot = null;

			return false;
		}

		set
		{
			_carsRoot = _carsRoot ?? GameObject.Find("Cars");

			if (_carsRoot)
			{
				_carsRoot.SetActive(!_carsRoot.activeSelf);
			}
		}
	}
	GameObject _othersRoot;

	[Category("Enviro")]
	public bool Others
	{

		get
		{
			// Same pattern, but the scene object searched for is named "Other", not "Others".
			_othersRoot = _othersRoot ?? GameObject.Find("Other");

			if (_othersRoot)
			{
				return _othersRoot.activeSelf;
			}
			_othersRoot = null;

			return false;
		}

		set
		{
			_othersRoot = _othersRoot ?? GameObject.Find("Other");

			if (_othersRoot)
			{
				_othersRoot.SetActive(!_othersRoot.activeSelf);
			}
		}
	}

	#region Nested type: DisplayNameAttribute

	/// <summary>
	/// Carries a label for a property or method; this class only stores it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : Attribute
	{
		public readonly string Name;

		public DisplayNameAttribute(string name)
		{
			Name = name;
		}
	}

	#endregion

	#region Nested type: IncrementAttribute

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : Attribute
	{
		/// <summary>
		/// Step size for a numeric property, stored as given.
		/// </summary>
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			Increment = increment;
		}
	}

	#endregion

	#region Nested type: NumberRangeAttribute

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : Attribute
	{
		public readonly double Max;
		public readonly double Min;

		/// <summary>
		/// Stores min and max as given without checking that min is not greater than max.
		/// </summary>
		public NumberRangeAttribute(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}

	#endregion

	#region Nested type: SortAttribute

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : Attribute
	{
		public readonly int SortPriority;

		/// <summary>
		/// Stores the priority as given; this class does not use it for ordering.
		/// </summary>
		public SortAttribute(int priority)
		{
			SortPriority = priority;
		}
	}
	#endregion
}
