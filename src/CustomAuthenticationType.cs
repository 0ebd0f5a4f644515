/// <summary>Defines some existing/likely authentcation types.</summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use when you expect to supply a custom type.</summary>
    Custom = 0,

    /// <summary>Use this when you expect Steam authentication</summary>
    Steam = 1,

    /// <summary>Use this when you expect Facebook authentication</summary>
    Facebook = 2,

    /// <summary>Disables custom authentication. This value is only returned on server-side.</summary>
    None = 255
}
