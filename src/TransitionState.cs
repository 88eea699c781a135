/*
 * Transition phases: FadeOut 0, Waiting 1, FadeIn 2, Done 3.
 */
namespace Bleed_II
{
    public enum TransitionState
    {
        FadeOut = 0,
        Waiting,
        FadeIn,
        Done
    }
}
