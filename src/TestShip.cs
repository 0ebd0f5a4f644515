using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// Test Custom Annotations
/// </summary>
public class TestWeapon : BaseDbModel
{
    [PrimaryKey]
    public int id { get; set; }
    
    public string WeaponName { get; set; }

    public string WeaponTypeDescription { get; set; }

    [Ignore]
    public string NonDbField;

    public override string ToString()
    {
        return "{TestWeapon: id=" + id + ", weaponName=" + WeaponName + ", weaponTypeDescription=" + WeaponTypeDescription + "}";
    }
}

/// <summary>
/// Second Test Model object for testing object-object assignments
/// </summary>
public class TestShip : BaseDbModel
{
    [AutoIncrement]
    [PrimaryKey]
    public int id { get; set; }

    /// <summary>
    /// Test Custom Annotations -- cannot declare or initialize in constructor, can only do annotations or in post-create complex init
    /// </summary>
    [Indexed]
    [MaxLength(60)]
    [NotNull]
    public string TestShipName { get; set; }

    [MaxLength(100)]
    [Default("Earth")]
    public string HomePlanet { get; set; }

    // ---------------
    // For normal DB Table Cols  -- use TestWeaponId to bind to Db value
    // For ignored DB Table cols -- use TestWeapon to get/set the object via the getter/setter -- insert and update for this col is ignored (e.g. read-only, but you can set on the object itself)
    // --------------

    public int TestWeaponId { get; set; }

    [Ignore]
    public TestWeapon TestWeapon
    {
        get{
            // Each read runs a database query by TestWeaponId, so nothing is cached and a missing
            // row reads as null.
            return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryObjectById<TestWeapon>(this.TestWeaponId);
        }
        set{
            // Only the weapon's id is kept, and the weapon object itself is never saved; a null
            // value throws here.
            this.TestWeaponId = value.id;
        }
    }

    public override string ToString()
    {
        // TestWeapon is read twice here, so one call runs two weapon queries.
        return "{TestShip: id=" + id + ", TestShipName=" + TestShipName + ", HomePlanet=" + HomePlanet + ", testWeaponId=" + TestWeaponId + ", testWeapon=" + (TestWeapon != null ? TestWeapon.ToString() : "null")+ "}";
    }
}
