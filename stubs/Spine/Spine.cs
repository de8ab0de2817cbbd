// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons take skins and animations, and
// nothing is drawn.

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
    }

    public class AnimationState
    {
        /// <summary>
        /// Any name is accepted here and nothing plays; Spine throws for an animation missing from
        /// the skeleton data.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry { animationName = animationName, loop = loop };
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

        public void Initialize(bool overwrite)
        {
            if (overwrite)
            {
                m_State = new Spine.AnimationState();
            }
        }
    }
}
