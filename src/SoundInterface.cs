/*
 * Service contract through which components reach the shared Sounds collection.
 */
namespace Infected
{
    interface SoundInterface
    {
        Sounds GetSounds { get; }
    }
}
