/*
 * Contract for objects that expose a parameterless Setup call.
 */
namespace Game
{
    public interface ISetupable
    {
        public void Setup();
    }
}
