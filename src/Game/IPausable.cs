/*
 * Contract for objects that can be paused and later resumed.
 */
namespace Game
{
    public interface IPausable
    {
        public void Pause();
        public void UnPause();
    }
}
