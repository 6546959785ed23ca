/*
 * Defines a buyable engine upgrade for a car, with its physics prefab, power and torque factors,
 * and a cash price. Buying only adds the item to the given inventory; the cash cost is exposed
 * separately through requirements.
 */
namespace Customization.Car
{
    using Gameplay;
    using Gameplay.Resources.Utilities;
    using UnityEngine;

    public class CarPerformanceItem : ScriptableObject, IItemCore, IBuyable, ICopyPaste
    {
        [SerializeField]
        private ItemCore m_itemCore = new ItemCore();
        [SerializeField]
        private bool m_isFree;
        public string carID = string.Empty;
        public VPVehicleController physicPrefab;
        public float rpmToPower;
        public float rpmToTorque;
        /// <summary>
        /// Static, so one copied item is shared by every instance.
        /// </summary>
        private static CarPerformanceItem clippboard;

        public void Buy(Inventory inventory)
        {
            inventory.AddToInventory(this);
        }

        public void Copy()
        {
            clippboard = this;
        }

        public void Paste(object source)
        {
            if (clippboard != null)
            {
            }
        }

        /// <summary>
        /// Serialized price that new items start with.
        /// </summary>
        [SerializeField]
        private int m_price = 500;

        public ItemCore itemCore
        {
            get
            {
                return this.m_itemCore;
            }
        }

        public int price
        {
            get
            {
                return this.m_price;
            }
            set
            {
                this.m_price = value;
            }
        }

        public bool isFree
        {
            get
            {
                return this.m_isFree;
            }
            set
            {
                this.m_isFree = value;
            }
        }

        public ResourceRequirement[] requirements
        {
            get
            {
                // Builds a new array on every read, priced from m_price; isFree is not consulted
                // here.
                return new ResourceRequirement[] { new IntResourceRequirement("cash", this.m_price) };
            }
        }
    }
}
