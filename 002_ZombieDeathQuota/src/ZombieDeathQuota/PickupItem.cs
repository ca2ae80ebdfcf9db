/*
 * Holds one pickup: an integer position, its type and whether that type is a cube pickup, computed
 * once in the constructor. The type NotInUse marks an empty entry.
 */
namespace ZombieDeathQuota
{
	public struct PickupItem
	{
		public CanvasInt3 position;
		public PickupItemNames pickupType;
		public bool isCubeType;
		
		/// <summary>
		/// Places the pickup at 0,0,0.
		/// </summary>
		public PickupItem(PickupItemNames item_type) :
						this(0,0,0,item_type)
		{

		}
		
		

		
		public PickupItem(int ix, int iy, int iz, PickupItemNames item_type)
		{
			position = new CanvasInt3(ix, iy, iz);
			
			pickupType = item_type;
			// Set only in the constructor, so assigning pickupType directly afterwards leaves
			// isCubeType unchanged.
			isCubeType = IsCubeTypePickupHelper(item_type);
		}
		
		
		
		internal bool IsInUse()
		{
			return ( pickupType != PickupItemNames.NotInUse );
		}

		public bool IsCubeTypePickup()
		{
			return isCubeType;
		}
		
		
		private static bool IsCubeTypePickupHelper(PickupItemNames item_type)
		{
			return (item_type == PickupItemNames.Ammo) ||
				(item_type == PickupItemNames.BioHazard) ||
				(item_type == PickupItemNames.Grenades) ||
				(item_type == PickupItemNames.Heatlh_FirstAidPack);
		}
		
		public WeaponNames GetWeaponType()
		{
			if( pickupType == PickupItemNames.Rifle )
			{
				return WeaponNames.Rifle;
			}
			else if( pickupType == PickupItemNames.Shotgun )
			{
				return WeaponNames.Shotgun;
			}
			else if( pickupType == PickupItemNames.MachineGun )
			{
				return WeaponNames.MachineGun;
			}
			else if( pickupType == PickupItemNames.FlameThrower)
			{
				return WeaponNames.FlameThrower;
			}
			
			// Any type other than the four weapon pickups, including the cube types, maps to
			// Pistol.
			return WeaponNames.Pistol;
		}
		
		
	}
}
