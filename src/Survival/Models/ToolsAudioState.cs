/*
 * Four audio states used for tools: In, Out, Action and Attack.
 */
namespace Survival.Models
{
    public enum ToolsAudioState
    {
        In,
        Out,
        Action,
        Attack
    }
}
