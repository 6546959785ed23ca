/*
 * Kinds of helper points on a car model, with None first at 0.
 */
namespace Customization.Car{
    public enum CarGeometryHelperType
    {
        None,
        GroundSpace,
        WheelArch,
        BrakePosition,
        ExhaustSpawner,
    }
}
