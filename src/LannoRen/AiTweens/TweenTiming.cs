/*
 * Holds two serializable types. TweenTimingSettings sets up an ITimeProvider and reports a
 * duration, either a default length or the duration from an optional TimeEvaluationAsset.
 * TweenTreeNode is a node of a TweenTree whose parent and child links are object references at run
 * time but are stored as instance IDs. OnBeforeSerialize turns the references into IDs;
 * AfterDeserialization must then be called with the owning tree to turn the IDs back into
 * references and drop IDs the tree no longer knows.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AiNodes;
using System.Xml.Serialization;

namespace LannoRen.AiTweens
{
    [Serializable]
    public class TweenTimingSettings
    {
        public TimeEvaluationAsset timeEvaluationAsset;

        public float defaultTimingLength = 0.1f;
        public float timeScale = 1;

        public void SetupTimeProvider(ITimeProvider provider)
        {
            // Without an asset, the duration is forced to the default and time scale to 1; with an
            // asset, only the time scale is set here and the duration is left as it was.
            if (timeEvaluationAsset == null)
            {
                provider.duration = defaultTimingLength;
                provider.timeScale = 1;
            }
            else
            {
                provider.timeScale = timeScale;
            }
            
        }

        public float GetDuration(PlayDirection direction, bool useTimeScale = false)
        {
            if (timeEvaluationAsset == null)
            {
                return this.defaultTimingLength;
            }
            if (useTimeScale)
            {
                // Example: an asset duration of 3 with timeScale 0.5 returns 1.5.
                return timeEvaluationAsset.onNormal.Duration(direction) * timeScale;
            }
            return timeEvaluationAsset.onNormal.Duration(direction);
        }
         
    }

    [Serializable]
    public class TweenTreeNode : IInstanceID, IGetNode
    {
        [SerializeField]
        AiNodes.Node m_node;

        [NonSerialized]
        public TweenTree tree;

        public Tween targetTween;

        [NonSerialized]
        public TweenTreeNode parent;

        [NonSerialized]
        public List<TweenTreeNode> childs;

        [SerializeField]
        int m_instanceID = -1;

        public List<int> childsId = new List<int>();
        public int parentId = -1;

        public DirectionSettings forwardConnection = new DirectionSettings
        {
            delay = 0,
            currentDelay = 0,
            useConnection = true,
            type = ConnectionType.WaitForTweenEnd
        };

        public DirectionSettings backwardConnection = new DirectionSettings
        {
            delay = 0,
            currentDelay = 0,
            useConnection = true,
            type = ConnectionType.WaitForTweenEnd
        };

        public int instanceID
        {
            get
            {
                // The getter stores whatever GetRandomInt returns, so merely reading the ID can
                // assign it.
                return m_instanceID = SetPropertyUtility.GetRandomInt(ref m_instanceID);
            }
            set
            {
                m_instanceID = value;
            }
        }

        public bool isRoot
        {
            get
            {
                // Relies on tree, which is set only by AfterDeserialization; reading this before
                // that throws on the null tree.
                return this == tree.rootNode;
            }
        }

        public void AsignTween(Tween tween)
        {
            targetTween = tween;
        }

        public void AfterDeserialization(TweenTree tree)
        {
            this.tree = tree;
            childs = new List<TweenTreeNode>(0);
            if (childsId == null)
                childsId = new List<int>();

            // Missing IDs are gathered first and removed after the loop, because removing inside
            // the loop would shift the indices being walked.
            Queue<int> missingIds = new Queue<int>();
            for (int i = 0; i < childsId.Count; i++)
            {
                int id = childsId[i];
                if (tree.GetTweenTreeNode(id) != null)
                    childs.Add(tree.GetTweenTreeNode(id));
                else
                    missingIds.Enqueue(id);
            }

            while (missingIds.Count > 0)
                childsId.Remove(missingIds.Dequeue());

            // A parentId of −1 marks a node without a parent.
            if (parentId == -1)
                parent = null;
            else
                parent = tree.GetTweenTreeNode(parentId);
        }

        public void OnBeforeSerialize()
        {
            // The ID list is rebuilt from scratch from the live children, and null children are
            // skipped.
            childsId.Clear();
            if (childs == null)
                childs = new List<TweenTreeNode>(0);

            foreach (TweenTreeNode child in childs)
            {
                if (child != null)
                    childsId.Add(child.instanceID);
            }

            // With no parent, parentId keeps whatever value it already had.
            if (parent != null)
                parentId = parent.instanceID;
        }

        public bool useForward
        {
            get
            {
                return forwardConnection.useConnection;
            }
        }

        public bool useBackward
        {
            get
            {
                return backwardConnection.useConnection;
            }
        }
    }

}
