/*
 * Kinds of object Amplify Motion distinguishes; None is 0.
 */
namespace AmplifyMotion
{
    public enum ObjectType
    {
        None,
        Solid,
        Skinned,
        Cloth,
        Particle
    }
}
