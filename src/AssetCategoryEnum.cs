/// <summary>
/// Values are implicit: COMBAT is 0, TOWNBLDG is 9 and NONE is 14. Inserting a category shifts
/// every later value.
/// </summary>
public enum AssetCategoryEnum
{ 
    /// <summary>
    /// Combat related actors
    /// </summary>
    COMBAT, 

    /// <summary>
    /// Actors that are functional related. example => Pets, Helpers, etc..
    /// </summary>
    POWERUP, 

    /// <summary>
    /// N/A. To be deprecated.
    /// </summary>
    ITEM,

    /// <summary>
    /// Actors that utilized by Helper (Non-Interactable)
    /// </summary>
    HELPER, 

    /// <summary>
    /// Actor that represent the players in gameplay
    /// </summary>
    RPGCHARACTER,

    /// <summary>
    /// Actors that related to building and construction; example => Townhall, Camp, House, Dairy Farm, etc..
    /// </summary>
    BUILDING, 

    /// <summary>
    /// Actors that related to planted crops; example => Hay, Wheat, Star Fruit, Carrot, etc..
    /// </summary>
    CROP,

    /// <summary>
    /// Actors that this purely for decoration reason only; example => Fountain, Stump, Well, Farm decoration, etc..
    /// </summary>
    DECORATION,

    /// <summary>
    /// Actors that related to trees types in gameworld; example => Oak, Apples, Cherry, Pine, etc..
    /// </summary>
    TREE,

    TOWNBLDG,

    /// <summary>
    /// Actors that related to clearing land expansion
    /// </summary>
    EXPANSION,

    /// <summary>
    /// Debris
    /// </summary>
    DEBRIS,

    /// <summary>
    /// CraftBuilding prefab instantiated for setting up Activities.
    /// </summary>
    CRAFTBUILDING,

    /// <summary>
    /// Perpetual Resources 
    /// </summary>
    RESOURCE,

    /// <summary>
    /// NONE stays last so that new categories added before it do not change the existing values.
    /// </summary>
    NONE

};
