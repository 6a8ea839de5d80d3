/*
 * Contract for anything that can raise its difficulty when called.
 */
namespace Game
{
    public interface IDifficulty
    {
        public void IncreaseDifficulty();
    }
}
