/*
 * Records and replays car motion as a list of time-stamped DataElement frames held in
 * DataObject.Data. Record clears the list and stores a frame at time 0. FixedUpdate then
 * accumulates time, and each time TimeStampDelay is reached it flags the next fixed step to append
 * a frame stamped with the accumulated _recordTime. Play rewinds EditorDataOffset, and Update
 * advances _totoalTime while TimeState is NORMAL. InterpolateMotion blends the two frames around
 * that time into BakeData, and BakeElement writes the result to the transforms and reports the
 * frame's score through GhostScoreUpdate. Bytes come from and go to DataObject: a fixed file path,
 * a caller, or the server upload in Save.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Gameplay
{
    public class GhostData : MonoBehaviour
    {
        #region Car Attributes

        /// <summary>
        /// The body is placed in world space and the wheels in local space, so the wheels follow
        /// the body.
        /// </summary>
        [Header("Target")]
        public Transform CoreBody;
        public Transform LeftFrontWheel;
        public Transform RightFrontWheel;
        public Transform LeftBackWheel;
        public Transform RightBackWheel;

        #endregion

        /// <summary>
        /// Index of the frame at or just before the playback time; InterpolateMotion walks it in
        /// both directions.
        /// </summary>
        [HideInInspector]
        public int EditorDataOffset;

        /// <summary>
        /// World-space ghost velocity, measured in Update from the change in position; it drives
        /// the front-wheel steering angle.
        /// </summary>
        private Vector3 _coreVelocityVector = Vector3.zero;
        private Vector3 _prevCorePosition = Vector3.zero;

        private bool IsRecording;

        /// <summary>
        /// Minimum seconds between recorded frames.
        /// </summary>
        [Range(0.02f, 1f)]
        public float TimeStampDelay;

        private float _recordTime;

        public GhostDataObject DataObject;

        /// <summary>
        /// The pose restored by LoadStartState; while it is null, Stop leaves the transforms where
        /// they are.
        /// </summary>
        public DataElement StartElement;

        /// <summary>
        /// Used only by the parameterless Serialize and Deserialize.
        /// </summary>
        [NonSerialized]
        private string FileName = "Assets\\Addons\\Torvivio\\TorvivioGhost\\Serialized Data.txt";

        public float TotalTime
        {
            get { return _totoalTime; }
            set { _totoalTime = value; }
        }

        [HideInInspector]
        public int DataItemId;

        private float _totoalTime;

        public float RecordTime
        {
            get { return _recordTime; }
            set { _recordTime = value; }
        }

        /// <summary>
        /// A scratch frame reused by InterpolateMotion on every call, so playback allocates once.
        /// </summary>
        private DataElement BakeData;

        public string SerializedData = string.Empty;

        private float _coreVelocity = 0;

        /// <summary>
        /// Steering angles and accumulated front-wheel rotations persist across frames and across
        /// Stop or Play.
        /// </summary>
        private float _leftWheelAngle = 0;
        private float _rightWheelAngle = 0;

        private Quaternion _leftWheelRotation = Quaternion.identity;
        private Quaternion _righWheeltRotation = Quaternion.identity;

        private ushort _recordScore;

        /// <summary>
        /// Defaults to a no-op, so BakeElement can invoke it with no null check.
        /// </summary>
        public Action<ushort> GhostScoreUpdate = (score) => { };

        /// <summary>
        /// Copied into every frame recorded after it is set.
        /// </summary>
        public ushort RecordScore
        {
            get { return _recordScore; }
            set { _recordScore = value; }
        }

        [HideInInspector]
        public MySqlTool _dataSource;

        [HideInInspector]
        public PHPBinding _phpConnetor;

        private void Awake()
        {
            _phpConnetor = GetComponentInParent<PHPBinding>();
        }

        #region Record

        #region Setups

        [Serializable]
        public class DataElement
        {
            public int ID;
            public string Name = string.Empty;
            public float TimeStamp;

            public Vector3 CorePosition;
            public Quaternion CoreRotation;

            public Vector3 WPos_LeftFront;
            public Quaternion WRot_LeftFront;

            public Vector3 WPos_RightFront;
            public Quaternion WRot_RightFront;

            public Vector3 WPos_LeftBack;
            public Quaternion WRot_LeftBack;

            public Vector3 WPos_RightBack;
            public Quaternion WRot_RightBack;

            private GhostData refElement;

            public ushort Score;

            /// <summary>
            /// Copies the pose and Score only; ID, Name and TimeStamp keep their defaults, so
            /// TimeStamp is 0.
            /// </summary>
            public DataElement(DataElement refElement)
            {
                CorePosition = refElement.CorePosition;
                CoreRotation = refElement.CoreRotation;

                WPos_LeftFront = refElement.WPos_LeftFront;
                WRot_LeftFront = refElement.WRot_LeftFront;

                WPos_RightFront = refElement.WPos_RightFront;
                WRot_RightFront = refElement.WRot_RightFront;

                WPos_LeftBack = refElement.WPos_LeftBack;
                WRot_LeftBack = refElement.WRot_LeftBack;

                WPos_RightBack = refElement.WPos_RightBack;
                WRot_RightBack = refElement.WRot_RightBack;

                Score = refElement.Score;
            }

            public static int Count = 0;

            public DataElement()
            {
            }

            /// <summary>
            /// Returns only the core position, as Vector3.ToString text.
            /// </summary>
            public string Serialize()
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(CorePosition.ToString());

                return builder.ToString();
            }
        }

        private void BakeElement(DataElement element)
        {
            CoreBody.position = element.CorePosition;
            CoreBody.rotation = element.CoreRotation;

            LeftFrontWheel.localPosition = element.WPos_LeftFront;
            LeftFrontWheel.localRotation = element.WRot_LeftFront;

            RightFrontWheel.localPosition = element.WPos_RightFront;
            RightFrontWheel.localRotation = element.WRot_RightFront;

            LeftBackWheel.localPosition = element.WPos_LeftBack;
            LeftBackWheel.localRotation = element.WRot_LeftBack;

            RightBackWheel.localPosition = element.WPos_RightBack;
            RightBackWheel.localRotation = element.WRot_RightBack;

            GhostScoreUpdate(element.Score);
        }

        private DataElement RecordElement()
        {
            return new DataElement()
            {
                TimeStamp = _recordTime,
                CorePosition = CoreBody.position,
                CoreRotation = CoreBody.rotation,
                WPos_LeftFront = LeftFrontWheel.localPosition,
                WRot_LeftFront = LeftFrontWheel.localRotation,
                WPos_RightFront = RightFrontWheel.localPosition,
                WRot_RightFront = RightFrontWheel.localRotation,
                WPos_LeftBack = LeftBackWheel.localPosition,
                WRot_LeftBack = LeftBackWheel.localRotation,
                WPos_RightBack = RightBackWheel.localPosition,
                WRot_RightBack = RightBackWheel.localRotation,
                Score = RecordScore
            };
        }

        #endregion

        /// <summary>
        /// Each call appends a frame and schedules itself again TimeStampDelay seconds later. The
        /// timestamp grows by the delay plus that frame's deltaTime, for example 0.1 + 0.016 =
        /// 0.116 s per call.
        /// </summary>
        private void RecordData()
        {
            _recordTime += TimeStampDelay;
            float delta = Time.deltaTime;
            _recordTime += delta;

            DataObject.Data.Add(RecordElement());

            Invoke("RecordData", TimeStampDelay);
        }

        #region interface

        /// <summary>
        /// Update sets this to the result of InterpolateMotion, so playback stops by itself after
        /// the last frame.
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// Seconds accumulated since the last frame was flagged.
        /// </summary>
        private float _recordTimer;

        /// <summary>
        /// The frame at time 0 gives playback a start point before FixedUpdate adds any more.
        /// </summary>
        public void Record()
        {
            Clear();
            IsRecording = true;
            _recordTime = 0;
            _recordTimer = 0;
            DataObject.Data.Add(RecordElement());
        }

        /// <summary>
        /// Set when a delay has elapsed and cleared by the next FixedUpdate, which appends the
        /// frame.
        /// </summary>
        private bool _canRecord;

        public void StopRecording()
        {
            IsRecording = false;
            // A frame that was flagged but not yet written is dropped.
            _canRecord = false;
        }

        public void Play()
        {
            IsPlaying = true;

            EditorDataOffset = 0;
            InterpolateMotion(0);
            // Set after the snap to the first frame, so the first velocity in Update is measured
            // from the start pose.
            _prevCorePosition = CoreBody.position;
        }

        public void Reset()
        {
            Stop();
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void Stop()
        {
            IsPlaying = false;
            _totoalTime = 0;
            // LoadStartState also zeroes EditorDataOffset, so the next InterpolateMotion starts
            // from the first frame.
            LoadStartState();
        }

        #endregion

        #region Data manipulation

        public void Clear()
        {
            _recordTime = 0;
            DataObject.Data.Clear();
        }

        public void SaveStartState()
        {
            StartElement = RecordElement();
        }

        public void LoadStartState()
        {
            if (StartElement != null)
                BakeElement(StartElement);
            EditorDataOffset = 0;
        }
        #endregion

        public SmoothFollow2 Camera;

        #region Sampling

        #region Editor

        /// <summary>
        /// Shows the raw frame at EditorDataOffset with no interpolation; the offset must be a
        /// valid index.
        /// </summary>
        public void SampleData()
        {
            Sample(EditorDataOffset);

            if (Camera != null)
                Camera.SetPosition();
        }

        private void Sample(int sampleId)
        {
            BakeElement(DataObject.Data[sampleId]);
        }

        /// <summary>
        /// Seeks to TotalTime by interpolation; the offset is walked back or forward as needed.
        /// </summary>
        public void InterpolateData()
        {
            Sample(TotalTime);

            if (Camera != null)
                Camera.SetPosition();
        }

        private void Sample(float time)
        {
            InterpolateMotion(time);
        }

        #endregion

        #endregion

        /// <summary>
        /// In FixedUpdate, Time.deltaTime returns the fixed step. A flagged frame is appended
        /// before the check below, so it lands one step after it was flagged.
        /// </summary>
        private void FixedUpdate()
        {
            if (IsRecording)
            {
                _recordTimer += Time.deltaTime;

                if (_canRecord)
                {
                    DataObject.Data.Add(RecordElement());
                    _canRecord = false;
                }

                // Looks one step ahead. With a delay of 0.05 and a step of 0.02, the timer reads
                // 0.04 after two steps; since 0.04 + 0.02 ≥ 0.05, _recordTime grows by 0.04 and
                // the third step appends the frame.
                if (_recordTimer + Time.deltaTime >= TimeStampDelay)
                {
                    _recordTime += _recordTimer;
                    _recordTimer = 0;
                    _canRecord = true;
                }
            }
        }

        private void Update()
        {
            if (IsPlaying && TimeController.state == TimeState.NORMAL)
            {
                // Measured before InterpolateMotion moves the body, so it reflects the movement
                // applied on the previous frame.
                _coreVelocityVector = (CoreBody.position - _prevCorePosition) / Time.deltaTime;
                _coreVelocity = _coreVelocityVector.magnitude;
                _prevCorePosition = CoreBody.position;

                _totoalTime += Time.deltaTime;
                IsPlaying = InterpolateMotion(_totoalTime);

                if (Camera != null)
                    Camera.ShouldUpdate();
            }
        }

        /// <summary>
        /// Returns false without moving anything when the offset is already at the last frame. This
        /// also covers an empty list or a single frame when the offset is 0.
        /// </summary>
        public bool InterpolateMotion(double totalTime)
        {
            const float wheelMovemntThreshold = 10;

            // Rewinds for backward seeks. For example, InterpolateMotion(0) after a finished
            // playback walks the offset back to 0.
            while (EditorDataOffset > 0 && totalTime <= DataObject.Data[EditorDataOffset].TimeStamp)
            {
                EditorDataOffset--;
            }

            if (EditorDataOffset < DataObject.Data.Count - 1)
            {
                // With stamps 0, 0.1 and 0.2 and a time of 0.15, the offset stops at 1. B is frame
                // 1, A is frame 2, and lerpT = (0.15 − 0.1) / 0.1 = 0.5.
                while (EditorDataOffset < DataObject.Data.Count - 1 &&
                       totalTime > DataObject.Data[EditorDataOffset + 1].TimeStamp)
                {
                    EditorDataOffset++;
                }

                DataElement A = null;
                DataElement B = null;

                A = DataObject.Data[EditorDataOffset < DataObject.Data.Count - 1
                                                    ? EditorDataOffset + 1
                                                    : EditorDataOffset];

                B = DataObject.Data[EditorDataOffset < DataObject.Data.Count - 1
                                                    ? EditorDataOffset
                                                    : EditorDataOffset - 1];

                float dt = A.TimeStamp - B.TimeStamp;
                // Two frames with the same stamp give lerpT = 0, so frame B is shown unchanged.
                float lerpT = dt > 0 ? (float) ((totalTime - B.TimeStamp) / dt) : 0;

                if (dt == 0)
                    Debux.Log("#Ghost# WARNING! 2 klatki takie same dt = 0");

                BakeData = BakeData ?? new DataElement();
                BakeData.CorePosition = Vector3.Lerp(B.CorePosition, A.CorePosition, lerpT);
                BakeData.CoreRotation = Quaternion.Slerp(B.CoreRotation, A.CoreRotation, lerpT);

                BakeData.WPos_LeftFront = Vector3.Lerp(B.WPos_LeftFront, A.WPos_LeftFront, lerpT);
                BakeData.WPos_RightFront = Vector3.Lerp(B.WPos_RightFront, A.WPos_RightFront, lerpT);

                #region Wheel rotation animation

                // Steering angle is the angle between the car's forward direction and its
                // velocity. Its sign comes from the vertical part of their cross product, so left
                // and right turns get opposite signs.
                float wheelAngle = Vector3.Angle(CoreBody.worldToLocalMatrix * CoreBody.forward,
                                                    CoreBody.worldToLocalMatrix * _coreVelocityVector);

                wheelAngle *=
                    Mathf.Sign(
                        Vector3.Dot(Vector3.up,
                                    Vector3.Cross(CoreBody.worldToLocalMatrix * CoreBody.forward,
                                                    CoreBody.worldToLocalMatrix * _coreVelocityVector)));

                // Mathf.Lerp clamps the factor speed / 10. At speed 5, a wheel at 0° aiming for
                // 20° moves to 10°; at speed 10 or more it snaps to the target.
                var synctowheelangle = Mathf.Lerp(_leftWheelAngle, wheelAngle,
                                                    _coreVelocity / wheelMovemntThreshold);

                var wheelAngleDelta = _leftWheelAngle - synctowheelangle;

                _leftWheelAngle = synctowheelangle;

                var synctowheelangle2 = Mathf.Lerp(_rightWheelAngle, wheelAngle,
                                                    _coreVelocity / wheelMovemntThreshold);

                var wheelAngleDelta2 = _rightWheelAngle - synctowheelangle2;

                _rightWheelAngle = synctowheelangle2;

                // Any non-zero delta is applied, so the accumulated rotation turns both ways.
                if (wheelAngleDelta != 0)
                    _leftWheelRotation *= Quaternion.Euler(0, wheelAngleDelta, 0);

                if (wheelAngleDelta2 != 0)
                    _righWheeltRotation *= Quaternion.Euler(0, wheelAngleDelta2, 0);

                // Front-wheel rotations come from this steering estimate, not from the recorded
                // rotations.
                BakeData.WRot_LeftFront = _leftWheelRotation;
                BakeData.WRot_RightFront = _righWheeltRotation;

                #endregion

                BakeData.WPos_LeftBack = Vector3.Lerp(B.WPos_LeftBack, A.WPos_LeftBack, lerpT);
                BakeData.WPos_RightBack = Vector3.Lerp(B.WPos_RightBack, A.WPos_RightBack, lerpT);

                // The score is not blended; the earlier frame's value is used until the next frame
                // is passed.
                BakeData.Score = B.Score;

                BakeElement(BakeData);
                return true;
            }
            return false;
        }

        #endregion

        #region Serializing

        /// <summary>
        /// Expects DataObject.Serialize to invoke its callback before returning, since the bytes
        /// are written right afterwards. SerializedData then holds the file size in bytes as text.
        /// </summary>
        public void Serialize()
        {
            byte[] serializeData = null;

            DataObject.Serialize(delegate(byte[] newData)
                                 {
                                     serializeData = newData;
                                 });
            File.WriteAllBytes(FileName, serializeData);
            FileInfo info = new FileInfo(FileName);
            SerializedData = info.Length.ToString();
        }

        public void Deserialize()
        {
            DataObject.Deserialize(File.ReadAllBytes(FileName), RecordElement());
        }

        public void Deserialize(byte[] data)
        {
            DataObject.Deserialize(data, RecordElement());
        }

        #endregion

        public void LoadData(byte[] data)
        {
            Deserialize(data);
        }

        /// <summary>
        /// The slot indexes _dataSource.ItemsInTable, which must already be filled.
        /// </summary>
        public void LoadData(int dataSlot)
        {
            DataItemId = dataSlot;
            Deserialize(_dataSource.ItemsInTable[DataItemId].RideData);
        }

        internal void SetDataSlot(int dataSlot)
        {
            DataItemId = dataSlot;
        }

        public void Save()
        {
            byte[] serializeData = null;

            DataObject.Serialize(delegate(byte[] newData)
                                 {
                                     serializeData = newData;
                                 });
        }

        /// <summary>
        /// Zapisuje dane na serwerze jeżeli pushToserver jest równe true
        /// </summary>
        public byte[] Save(string userId, int levelId, int trackId, int score, string carSettings, bool pushToserver)
        {
            // The callback must run before returning for the bytes to be captured, both for the
            // return value and for the upload closure.
            byte[] serializeData = null;
            DataObject.Serialize(delegate(byte[] newData)
                                 {
                                     serializeData = newData;
                                 });

            PlayerProfile profile = GameplayController.mainPlayer.profile;

            // The server push also needs a picture URL on the profile; without one, only the bytes
            // are returned.
            if (pushToserver && profile.PictureUrl != null)
            {
                // Looked up again here in case Awake has not set it yet.
                _phpConnetor = _phpConnetor ?? GetComponentInParent<PHPBinding>();
                _phpConnetor.AddOrUpdateUser(userId, profile.GameDisplayName,
                    Application.systemLanguage.ToString(), profile.PictureUrl.AbsoluteUri,
                    (int) GameplayController.mainPlayer.stats.score,
                    (bool updated, string text, byte[] data) =>
                    {
                        // A failed call (no active server) skips the score upload; a reply is the
                        // user's integer id.
                        if (!updated)
                            return;
                        int val = int.Parse(text);
                        // The score is filed under the id the server returned, not under the
                        // userId passed in.
                        _phpConnetor.UpdateScore(val.ToString(), levelId, trackId, score, serializeData, carSettings,
                            (succeed, text2, data2) => { Debux.Log("Update Succeed?: " + succeed); });
                    });
            }

            // Returned at once, whatever the outcome of the asynchronous upload.
            return serializeData;
        }
    }
}
