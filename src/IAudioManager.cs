/*
 * Audio contract with a single switch that starts or stops the background music.
 */
namespace Cyvezo.InfiniteRunner
{
    public interface IAudioManager
    {
        void PlayBGM(bool play);
    }
}
