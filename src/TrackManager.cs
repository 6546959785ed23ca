/*
 * Keeps a manager object alive across scene loads. It finds the TrackController children under it
 * and the TrackModelData assets in Resources, then loads the chosen asset into its single
 * TrackController and makes one target slot for each user. Every frame it passes each registered
 * target's position and velocity to that controller. SetTrack must run before SetTarget, because
 * SetTarget writes into the array SetTrack allocates and returns that user's PointsCollector from
 * the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using UnityEngine;

public class TrackManager : MonoBehaviour
{
    public string TrackPath = string.Empty;
    public static string AssetsPath = @"Assets\Addons\Torvivio\TorvivioTrack\Resources";
    public SplineSpawner Spawner;
    public SplineVisibility Vision;
    public int TrackId;
    public List<string> LevelNames;
    public Transform[] Target;
    public bool DebugMode = false;
    public bool SplineHided = false;
    public int _chosenCategory = 0;
    public int _chosenType = 0;
    public int _users;

    [Header("Track Error Settings")] public float MaxError = 5;
    public float MinError = 1;

    public List<string> Categories = new List<string> {"Offroad", "Fuji"};
    public List<string> Types = new List<string> {"Zone", "Track"};
    [SerializeField] private List<TrackController> _levels;

    [SerializeField] private TrackController _track;

    public void OnValidate()
    {
    }

    public TrackController Track
    {
        get
        {
            return _track;
        }
    }

    [ContextMenu("Update Tracks")]
    public void UpdateTracks()
    {
        // Passing true includes inactive children. The list is sorted by GameObject name so its
        // order stays stable between runs.
        _levels = new List<TrackController>(GetComponentsInChildren<TrackController>(true));
        _levels.Sort((x, y) => String.Compare(x.name, y.name));
        // Collects the name of every TrackModelData asset in any Resources folder and sorts them,
        // so SetTrack(int) indexes alphabetically: index 0 is the first name.
        LevelNames = Resources.LoadAll(string.Empty, typeof(TrackModelData)).Select(a => a.name).ToList();
        LevelNames.Sort();
    }

    public void SetTrack(int trackId, int numberOfUsers)
    {
        // trackId indexes LevelNames, so UpdateTracks must have filled the list first; an index
        // outside it throws.
        SetTrack(LevelNames[trackId], numberOfUsers);
    }

    public void SetTrack(string trackName, int numberOfUsers)
    {
        TrackPath = trackName;
        // The track object is renamed before loading, even when the load below finds no asset of
        // that name.
        Track.name = "2) Track: " + TrackPath;
        SetTrack(Resources.Load<TrackModelData>(trackName), numberOfUsers);
    }

    public void SetTrack(TrackModelData trackModelData, int numberOfUsers)
    {
        // A null asset keeps whatever track data was loaded before, but Target is still resized
        // below.
        if(trackModelData != null)
            _track.SetTrack(trackModelData);

        // In Freestyle mode the controller is not initialised for the users; every other mode
        // calls Init.
        if(Gameplay.CareerModeManager.careerMode != Gameplay.CareerMode.Freestyle)
            _track.Init(numberOfUsers);
        // Replaces the whole array, which drops every target assigned earlier.
        Target = new Transform[numberOfUsers];
    }

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // Starts empty, so Update does nothing until SetTrack sizes the array.
        Target = new Transform[0];
    }

    public void Reset()
    {
        _track.Reset();
    }

    public void ResetTrack()
    {
        _track.ResetTrack();
    }

    public void Clean()
    {
        _track.CleanTrack();
    }
    
    void Update()
    {
        if(_track != null)
        {
            for(int i = 0; i < Target.Length; i++)
            {
                Transform target = Target[i];
                if(target != null)
                {
                    Rigidbody rigidBody = target.GetComponent<Rigidbody>();
                    // A target without a Rigidbody reports Vector3.one as its velocity.
                    UpdateTrack(i, target.position, rigidBody != null ? rigidBody.velocity : Vector3.one);
                }
            }
        }
    }

    public void UpdateTrack(int userId, Vector3 position, Vector3 velocity)
    {
        _track.UpdatePosition(userId, position, velocity);
    }

    public PointsCollector SetTarget(int targetId, Transform target)
    {
        // In debug mode no target is recorded and the caller gets null instead of a score board.
        if(DebugMode)
            return null;

        // targetId must be below the numberOfUsers passed to the most recent SetTrack.
        Target[targetId] = target;
        return _track.GetuserScoreBoard(targetId);
    }

    public void SplineAddedHandler(Spline spline)
    {
        // Stores an added spline as the current track's spline; the removal handler below does
        // nothing.
        Track.TrackSpline = spline;
    }

    public void SplineRemovedHandler()
    {
    }
}
