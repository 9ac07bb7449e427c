/*
 * Stores a pointer's position and velocity; Velocity reads back half the stored vector, so
 * UpdateVelocity(4, 2) yields (2, 1).
 */
namespace Game
{
    public class BoardPointer
    {
        public QuabetroVector2 Velocity => velocity_ * 0.5f;
        
        QuabetroVector2 velocity_ = new QuabetroVector2();
        public QuabetroVector3 Position = new QuabetroVector3();
        
        public void UpdateVelocity(float x, float y) => velocity_.Set(x, y);
        public void UpdatePosition(float x, float y, float z) => Position.Set(x, y, z);
    }
}
