/// <summary>
/// Where character and ability data come from: false takes them from the prefabs, as the code as it stands does.
/// </summary>
public class DbConfig
{
    public static bool LOAD_DATA_FROM_DATABASE = false;
}
