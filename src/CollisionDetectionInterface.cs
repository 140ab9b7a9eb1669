/*
 * Service contract handing the shared CollisionDetection instance to components that look it up.
 */
namespace Infected
{
    public interface CollisionDetectionInterface
    {
        CollisionDetection GetCollisionDetection
        {
            get;
        }
    }
}
