/*
 * Gives CarPerformanceItem its own concrete collection type, which the selection controller uses.
 */
namespace Customization.Car
{
    using UnityEngine;

    public class CarPerformanceItemCollection : Collection<CarPerformanceItem>
    {
    }
}
