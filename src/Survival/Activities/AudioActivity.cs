/*
 * Base for activities that play tool sounds: UpdateAudioData picks the tool entry whose Name
 * matches a uid, and the PlayRandom helpers play one random clip for the In, Out, Action or Attack
 * state through AudioPlayer.
 */
using Other;
using Survival.Models;
using UnityEngine;

namespace Survival.Activities
{
    public abstract class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;
        private Tools _tools;

        protected AudioActivity(ArmsData armsData, AudioPlayer audioPlayer)
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }

        protected void UpdateAudioData(string uid)
        {
            // Must run before any PlayRandom call; an unknown uid leaves _tools null, which
            // silences all sounds.
            _tools = _armsData.List.Find(t => t.Name == uid);
        }

        protected void PlayRandomInAudio()
        {
            PlayRandom(ToolsAudioState.In);
        }

        protected void PlayRandomOutAudio()
        {
            PlayRandom(ToolsAudioState.Out);
        }

        protected void PlayRandomActionAudio()
        {
            PlayRandom(ToolsAudioState.Action);
        }

        protected void PlayRandomAttack()
        {
            PlayRandom(ToolsAudioState.Attack);
        }

        private void PlayRandom(ToolsAudioState state)
        {
            if (_tools == null || _tools.Clips == null || _audioPlayer == null)
            {
                return;
            }

            // Only the first entry with the state and at least one clip plays; later entries for
            // the same state are ignored.
            foreach (var audio in _tools.Clips)
            {
                if (audio.AudioState == state && audio.Clips != null && audio.Clips.Length > 0)
                {
                    // Random.Range with int bounds excludes the maximum, so the index stays within
                    // 0..Length-1.
                    _audioPlayer.Play(audio.Clips[Random.Range(0, audio.Clips.Length)]);
                    return;
                }
            }
        }
    }
}
