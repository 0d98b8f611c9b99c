/*
 * Declares playback controls for an animation chosen by data key and label: play, pause, stop,
 * rewind, looping, start and end events, and render sorting.
 */
using System;

using UnityEngine;

namespace Braredex
{
    using Braredex.SWF;

    interface IPlayback
    {
        event Action<AnimationPlayer> OnPlayEnd;
        event Action<AnimationPlayer> OnPlayStart;
        void SetData(string dataKey, string label);
        string LabelName { get; set; }
        bool IsLooped { get; set; }
        bool IsPlaying { get; set; }
        /// <summary>
        /// The position within the current label can be read or set either as a time here or as a
        /// frame index below.
        /// </summary>
        float LabelTime { get; set; }
        int LabelFrame { get; set; }
        float GetLabelDuration(string labelName = null);
        void Rewind(bool isForwardDirection);
        void RewindRandom();
        void Pause();
        void Stop();
        void Play();
        string SortingLayerName { get; set; }
        int SortingOrder { get; set; }
    }
}
