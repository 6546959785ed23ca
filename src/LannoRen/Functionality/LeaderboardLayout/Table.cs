/*
 * Builds a leaderboard table under its own transform from prefabs: an optional head, an optional
 * row for the local player, and count ordinary rows. The head, myRow and rows getters call
 * Rebuild, which works only when needToRebuild finds the children out of step with useHead,
 * useMeRow or count. It then destroys every Row and Head beneath the table and makes a fresh set.
 * Last it applies dataFilter to all of them, puts the head and my row first, and tints the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LannoRen.Functionality.LeaderboardLayout
{
    public class Table : UIBehaviour
    {
        /// <summary>
        /// Background alpha for even-indexed rows; odd rows get 0.
        /// </summary>
        public float evenHilight = 0.005f;
        public DataFilter dataFilter;
        public bool useMeRow = true;
        public bool useHead = true;
        public int count;
        public int some;

        public Row rowPrefab;
        public Head headPrefab;

        [NonSerialized]
        private Head _head;
        [NonSerialized]
        private Row _myRow;
        [NonSerialized]
        List<Row> _rows;

        public Head head
        {   get
            {
                if (!useHead) return null;
                Rebuild();
                return _head;
            }
        }
        public Row myRow {
            get {
                if (!useMeRow) return null;
                Rebuild();
                return _myRow;
            }
        }

        /// <summary>
        /// Each pair reads as (flag set and object missing) or (flag clear and object present),
        /// since &amp;&amp; binds tighter than ||; a changed count, e.g. 10 rows with count set to
        /// 12, also forces a full rebuild rather than adding two.
        /// </summary>
        public bool needToRebuild
        {
            get
            {
                if (useMeRow && _myRow == null || !useMeRow && _myRow != null) return true;
                if (useHead && _head == null || !useHead && _head != null) return true;

                if (_rows == null || _rows.Count != count) return true;

                return false;
            }
        }

        public List<Row> rows
        {
            get
            {
                Rebuild();
                return _rows;
            }
        }

        private void SetupEvenParityBackground()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                // Indices 0, 2, 4 get evenHilight and odd indices get 0, striping the list from
                // its first row.
                rows[i].SetupBackground((i % 2 == 0) ? evenHilight : 0);

                rows[i].gameObject.SetActive(i < count);
            }

            if (useMeRow)
            {
                // Color multiplication scales alpha too, giving (0, 0, 0.5, 0.5): half-bright blue
                // at half opacity.
                _myRow.SetupBackground(Color.blue * 0.5f);
            }
        }

        void SetupLayout()
        {
            if (useHead)
            {
                head.layoutElements.SetFilter(dataFilter);
            }
            if (useMeRow)
            {
                myRow.layoutElements.SetFilter(dataFilter);
            }

            foreach (var row in rows)
            {
                row.layoutElements.SetFilter(dataFilter);
            }

            // Keeps the head first and my row right after it, or first when there is no head,
            // ahead of the ordinary rows.
            if (useHead) head.transform.SetSiblingIndex(0);
            if (useMeRow)
            {
                if (useHead)
                {
                    myRow.transform.SetSiblingIndex(1);
                }
                else
                {
                    myRow.transform.SetSiblingIndex(0);
                }
            }
        }

        bool hasAllNeededComponents
        {
            get
            {
                return rowPrefab != null && (!useHead || headPrefab != null);
            }
        }

        public void Rebuild()
        {
            if (!hasAllNeededComponents || !needToRebuild) return;

            // Includes inactive children, so hidden rows from an earlier build are removed too.
            var oldRows = GetComponentsInChildren<Row>(true);
            var oldHeads = GetComponentsInChildren<Head>(true);

            for (int i = 0; i < oldRows.Length; i++)
            {
                // Destroy in play mode, DestroyImmediate in edit mode, where deferred Destroy is
                // not allowed.
                if (Application.isPlaying) GameObject.Destroy(oldRows[i].gameObject);
                else GameObject.DestroyImmediate(oldRows[i].gameObject);
            }
            for (int i = 0; i < oldHeads.Length; i++)
            {
                if (Application.isPlaying) GameObject.Destroy(oldHeads[i].gameObject);
                else GameObject.DestroyImmediate(oldHeads[i].gameObject);
            }

            if (useHead)
            {
                _head = GameObject.Instantiate(headPrefab, transform, false) as Head;
            }
            else
            {
                _head = null;
            }
            if (useMeRow)
            {
                _myRow = GameObject.Instantiate(rowPrefab, transform, false) as Row;
            }
            else
            {
                _myRow = null;
            }

            _rows = new List<Row>();
            for (int i = 0; i < count; i++)
            {
                _rows.Add(GameObject.Instantiate(rowPrefab, transform, false) as Row);
            }

            SetupLayout();
            SetupEvenParityBackground();
        }
    }
}
