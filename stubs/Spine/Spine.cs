// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton keeps its skin and the
// animation set on each track; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop };
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            m_Tracks.TryGetValue(trackIndex, out TrackEntry entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public string initialSkinName;

        [System.NonSerialized] Spine.AnimationState m_State;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (m_State == null)
                {
                    m_State = new Spine.AnimationState();
                }
                return m_State;
            }
        }

        public string skinName { get; private set; }

        public void Initialize(bool overwrite)
        {
            skinName = initialSkinName;
            if (overwrite)
            {
                m_State = new Spine.AnimationState();
            }
        }
    }
}
