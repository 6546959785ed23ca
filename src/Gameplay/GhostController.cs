/*
 * Coordinates two GhostData components: Recorder samples the driven car while the player races,
 * and Player replays a recording on a separate ghost model. Setup binds Recorder to the live car,
 * and SetGhostCar reparents a ghost model under Player and binds its wheels. Ghost bytes reach
 * Player from local storage (InitSingleGhost), from the server after an opponent search
 * (RivalSearch, then LoadMulti using the stored Rival), or directly through LoadGhost. StopRecord
 * serializes the recording, stores it locally and, for non-editor profiles, lets the recorder push
 * it to the server. The static Enabled and OnlineGame flags are shared scene-wide and are
 * rewritten by each of these paths.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class GhostController : SingletonBehaviour<GhostController>
    {
        #region Ghost player setup

        public class GhostPlayer
        {
            public string Name;
            public string Nationality;
            public Texture2D Picture;
            public int Score;
            public data[] Data;
            public string CarData;
        }

        /// <summary>
        /// Replays loaded frames; its transforms are bound by SetGhostCar.
        /// </summary>
        [SerializeField]
        private GhostData Player;

        /// <summary>
        /// Samples the live car; its transforms are bound by Setup, and the RecordScore setter
        /// feeds it the score stored in each later frame.
        /// </summary>
        [SerializeField]
        private GhostData Recorder;

        private Transform _targetRoot;
        /// <summary>
        /// Ghost model under Player; it stays inactive until ShowGhost.
        /// </summary>
        private Transform _playerRoot;

        /// <summary>
        /// Written by the GhostScoreUpdate callback installed in Prepare, so it holds the score of
        /// the frame currently replayed.
        /// </summary>
        public ushort PlayerScore;

        /// <summary>
        /// Taken from this GameObject in Awake; InitMultiGhost and RivalSearch use it, so they must
        /// not run before Awake.
        /// </summary>
        private PHPBinding _phpBinding;

        /// <summary>
        /// Sent with the recorded bytes to both the local save and the server save in StopRecord.
        /// </summary>
        public string CarSettingsData;

        #endregion

        public bool AwakeEnabled;

        /// <summary>
        /// True only after a successful server ghost load; InitSingleGhost and failed loads reset
        /// it.
        /// </summary>
        public static bool OnlineGame;

        /// <summary>
        /// Static, so every instance and caller sees one value; Awake seeds it from AwakeEnabled,
        /// and StopRecord and ClearGhost clear it.
        /// </summary>
        public static bool Enabled = false;

        public bool IsBoardUserAvailable
        {
            get { return Rival != null; }
        }

        public BoardUser Rival;

        #region UI

        public ushort RecordScore
        {
            set { Recorder.RecordScore = value; }
        }

        private void Awake()
        {
            _phpBinding = GetComponent<PHPBinding>();
            Enabled = AwakeEnabled;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Wheels are found by name substring, and only among active children. RecordElement reads
        /// all four wheels, so each name must match a child of the live car.
        /// </summary>
        public void Setup(Transform targetTransform)
        {
            _targetRoot = targetTransform;

            var coreBody = _targetRoot;
            var lf = _targetRoot.GetComponentsInChildren<Transform>()
                .Where(a => a.name.Contains("wheel FrontLeft")).FirstOrDefault();
            var rf = _targetRoot.GetComponentsInChildren<Transform>()
                .Where(a => a.name.Contains("wheel FrontRight")).FirstOrDefault();
            var lb = _targetRoot.GetComponentsInChildren<Transform>()
                .Where(a => a.name.Contains("wheel RearLeft")).FirstOrDefault();
            var rb = _targetRoot.GetComponentsInChildren<Transform>()
                .Where(a => a.name.Contains("wheel RearRight")).FirstOrDefault();

            Recorder.LeftFrontWheel = lf;
            Recorder.RightFrontWheel = rf;
            Recorder.LeftBackWheel = lb;
            Recorder.RightBackWheel = rb;
            Recorder.CoreBody = coreBody;
        }

        internal void UpdateCarSettings(string data)
        {
            CarSettingsData = data;
        }

        #endregion

        public void Record()
        {
            Recorder.Record();
        }

        #region PlayerController

        /// <summary>
        /// Only child 0 is destroyed, so the ghost holder is expected to hold one model at a time.
        /// </summary>
        public void SetGhostCar(GameObject gameObject)
        {
            if (Player.transform.childCount > 0)
                Destroy(Player.transform.GetChild(0).gameObject);

            _playerRoot = gameObject.transform;
            _playerRoot.parent = Player.transform;

            var coreBody = _playerRoot;
            // Inactive children are included here because the ghost model may be hidden, and it is
            // deactivated again below.
            var lf = _playerRoot.GetComponentsInChildren<Transform>(true)
                .Where(a => a.name.Contains("wheel FrontLeft")).FirstOrDefault();
            var rf = _playerRoot.GetComponentsInChildren<Transform>(true)
                .Where(a => a.name.Contains("wheel FrontRight")).FirstOrDefault();
            var lb = _playerRoot.GetComponentsInChildren<Transform>(true)
                .Where(a => a.name.Contains("wheel RearLeft")).FirstOrDefault();
            var rb = _playerRoot.GetComponentsInChildren<Transform>(true)
                .Where(a => a.name.Contains("wheel RearRight")).FirstOrDefault();

            Player.LeftFrontWheel = lf;
            Player.RightFrontWheel = rf;
            Player.LeftBackWheel = lb;
            Player.RightBackWheel = rb;
            Player.CoreBody = coreBody;

            gameObject.SetActive(false);
        }

        public void ShowGhost()
        {
            if (_playerRoot != null)
            {
                _playerRoot.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Needs Rival to be set first with its Data filled, as RivalSearch does; a null Rival
        /// throws here.
        /// </summary>
        public void LoadMulti(GameObject rivalCar)
        {
            SetGhostCar(rivalCar);

            Player.LoadData(Rival.Data);
        }

        #endregion

        #region RecordAndSave

        /// <summary>
        /// Turns off this component instance, while the static Enabled flag is left unchanged.
        /// </summary>
        public void CancelGhost()
        {
            Recorder.StopRecording();
            if (Player.IsPlaying)
                Player.Stop();
            enabled = false;
        }

        /// <summary>
        /// ClearGhost passes save = false to stop both components without writing anything.
        /// </summary>
        public void StopRecord(int score, bool save = true)
        {
            Recorder.StopRecording();
            if (Player.IsPlaying)
                Player.Stop();

            if (save)
            {
                PlayerProfile profile = GameplayController.mainPlayer.profile;
                byte[] compressed = null;

                // Editor profiles get the same serialized bytes but skip the server push.
                if (profile.IsEditorPlayer)
                {
                    compressed = Recorder.Save(profile.UID,
                        (int) LevelsManager.instance.currentLevel.levelType,
                        LevelsManager.instance.currentLevel.GetTrackId(), score, CarSettingsData,
                        false);
                }
                else
                {
                    compressed = Recorder.Save(profile.UID,
                        (int) LevelsManager.instance.currentLevel.levelType,
                        LevelsManager.instance.currentLevel.GetTrackId(), score, CarSettingsData,
                        true);
                }

                // Stored under the level name, which is the key InitSingleGhost later loads with.
                LocalSaveLoad.Save(ref compressed,
                                    LevelsManager.instance.currentLevel.levelName, CarSettingsData);
            }

            Enabled = false;
        }

        public void Play()
        {
            Player.Play();
        }

        public void LoadGhost(byte[] data)
        {
            Player.LoadData(data);
        }

        #endregion

        /// <summary>
        /// Reset returns Player to its saved start pose, and InterpolateMotion(0) snaps it to the
        /// first frame, so ghost data must already be loaded.
        /// </summary>
        public void Prepare()
        {
            Player.Reset();
            Player.InterpolateMotion(0);
            Player.GhostScoreUpdate = (score) =>
                                      {
                                          PlayerScore = score;
                                      };
        }

        #region Multi On/Off

        /// <summary>
        /// Download progress is halved here. When called from RivalSearch, the outer mapping adds
        /// 0.5, so a ratio of 0.4 reports 0.2 and then 0.7 overall.
        /// </summary>
        public void InitMultiGhost(string user, int levelId, int trackId,
                                    Action<bool, string, byte[]> callback,
                                    Action<float> onUpdate)
        {
            _phpBinding.GetLevelGhost(user, levelId, trackId,
                (bool succes, string settings, byte[] data) =>
                {
                    if (succes)
                    {
                        // The callback runs before Enabled, OnlineGame and Player's active state
                        // change, so code inside it still sees the old values.
                        callback(succes, settings, data);

                        Enabled = succes;
                        Debux.Log("GHost Loaded? " + succes);
                        OnlineGame = succes;
                        Player.gameObject.SetActive(succes);
                    }
                    else
                    {
                        OnlineGame = false;
                        ClearGhost();
                        callback(false, settings, null);
                    }
                }, ratio => onUpdate(0.5f * ratio));
        }

        public void InitSingleGhost(string levelName, Action<bool, string> callback)
        {
            byte[] zip = new byte[0];

            string settings;
            // Enabled takes the load result, and Player is activated and filled only when a local
            // ghost for this level exists.
            Enabled = LocalSaveLoad.Load(ref zip, levelName, out settings);

            callback(Enabled, settings);

            if (Enabled)
            {
                Player.gameObject.SetActive(true);
                Player.LoadData(zip);
            }

            OnlineGame = false;
        }

        /// <summary>
        /// Finds an opponent near the given score, then downloads that opponent's ghost. The fetch
        /// fills the first half of the progress bar and the download fills the second half.
        /// </summary>
        public void RivalSearch(int score, int spread, int levelId, int trackId,
                                Action<bool, BoardUser, int> callback, Action<float> onUpdate)
        {
            _phpBinding.FetchOponent(GameplayController.mainPlayer.profile.UID, score, spread, levelId,
                trackId, (user) =>
                {
                    if (user != null)
                    {
                        InitMultiGhost(user.Id.ToString(), levelId, trackId,
                            (succeed, settings, data) =>
                            {
                                // Settings and data are stored, and the rival is set, even when
                                // the download failed; in that case data is null.
                                user.Settings = settings;
                                user.Data = data;
                                SetRival(user);

                                if (succeed)
                                    callback(true, user, trackId);
                                else
                                    callback(false, null, trackId);
                            }, ratio => onUpdate(0.5f + ratio));

                        Debux.Log("#PHP# " + user.PictureUrl);
                    }
                    else
                    {
                        // A failed search clears any previous rival, so IsBoardUserAvailable
                        // becomes false.
                        SetRival(null);
                        callback(false, null, trackId);
                        Debux.Log("#PHP# Searching Failed");
                    }
                }, ratio => onUpdate(0.5f * ratio));
        }

        public void ClearGhost()
        {
            // StopRecord also clears Enabled; it runs only when a ghost was active.
            if (Enabled)
            {
                StopRecord(0, false);
                Enabled = false;
            }

            Player.gameObject.SetActive(false);
        }
        #endregion

        public void SetRival(BoardUser rival)
        {
            Rival = rival;
        }
    }
}
