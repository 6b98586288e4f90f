// Stand-in for the Unity engine (UnityEngine.Playables.PlayableDirector, PlayableAsset; UnityEngine.Timeline.TimelineAsset): what is playing and its duration from data.
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0d;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;

        /// <summary>
        /// This stub only stores the asset and wrap mode; Unity also starts playing the asset.
        /// </summary>
        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            playableAsset = asset;
            extrapolationMode = mode;
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        [SerializeField]
        private double _duration = 0d;

        public override double duration => _duration;
    }
}
