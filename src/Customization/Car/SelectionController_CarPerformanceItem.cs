/*
 * Concrete, serializable selection controller for choosing performance items from their
 * collection.
 */
namespace Customization.Car
{
    using System;

    [Serializable]
    public class SelectionController_CarPerformanceItem : SelectionController<CarPerformanceItem, CarPerformanceItemCollection>
    {
    }
}
