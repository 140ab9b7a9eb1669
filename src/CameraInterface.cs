/*
 * Service contract through which components look up the shared Camera.
 */
namespace Infected
{
    interface CameraInterface
    {
        Camera GetCamera { get; }
    }
}
