/*
 * Keeps each player's progress on a track, plus a pool that hands out and recycles these records.
 * The pool moves records between a stored list and an active list; Reset returns all of them to
 * stored and clears their progress. Each record holds its collected and remaining points, its
 * event listeners, and a vision component that SetId moves onto a per-player layer.
 */
using AIUnityTools;
using AIUnityTools.Assets.IUnified;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torvivio.Gameplay.Track
{
    [Serializable]
    public class TrackUserEventListneerContainer : IUnifiedContainer<TrackUserEventListneer>
    {
    }

    [Serializable]
    class UserDataPool
    {
        List<TrackUserData> _active = new List<TrackUserData>();
        [SerializeField] List<TrackUserData> _stored;
        int _size;

        /// <summary>
        /// Fills the stored list with _size fresh records.
        /// </summary>
        void Initialize()
        {
            for (int i = 0; i < _size; i++)
                _stored.Add(new TrackUserData());
        }

        public TrackUserData Pull()
        {
            // Always takes the first stored record; the list indexer throws if none are left.
            var user = _stored[0];
            _stored.RemoveAt(0);
            _active.Add(user);
            return user;
        }
        public void Push(TrackUserData trackUser)
        {
            _active.Remove(trackUser);
            _stored.Add(trackUser);
        }

        /// <summary>
        /// Active records go back to storage first, so every record, not only the idle ones, has
        /// its progress cleared.
        /// </summary>
        public void Reset()
        {
            _stored.AddRange(_active);
            _active.Clear();
            for (int i = 0; i < _stored.Count; i++)
                _stored[i].Clear();
        }
    }

    class TrackUserData : MonoBehaviour
    {
        public List<TrackPoint> CollectedPoints = new List<TrackPoint>();
        public List<TrackPoint> LeftPoints = new List<TrackPoint>();
        public List<TrackPoint> LeftCheckPoints = new List<TrackPoint>();

        [SerializeField] List<TrackUserEventListneerContainer> _interfaces;
        IList<TrackUserEventListneer> _interfacesDelegate = null;

        public IList<TrackUserEventListneer> EventListeners
        {
            get
            {
                // Built once on first access. The wrapper gets a function that reads the
                // _interfaces field rather than the list itself.
                if (_interfacesDelegate == null)
                    _interfacesDelegate = new IUnifiedContainers<TrackUserEventListneerContainer, TrackUserEventListneer>(() => { return _interfaces; });
                return _interfacesDelegate;
            }
            set
            {
                _interfaces = value.ToContainerList<TrackUserEventListneerContainer, TrackUserEventListneer>();
            }
        }
        [SerializeField] SplineVisibility _vision;
        public SplineVisibility Vision { get { return _vision; } }
        public float[] TrackScores;
        public float LastSplinePosition;

        public bool Locked { get; set; }

        /// <summary>
        /// Resets progress only; TrackScores, Locked and the listeners are kept.
        /// </summary>
        public void Clear()
        {
            CollectedPoints.Clear();
            LeftPoints.Clear();
            LeftCheckPoints.Clear();
            LastSplinePosition = 0f;
        }

        internal void SetId(int id)
        {
            // With id 2 the layer name is "Player_2"; NameToLayer returns -1 if no such layer is
            // defined.
            Vision.Spawner.Layer = LayerMask.NameToLayer("Player_" + id);
        }
    }
}
