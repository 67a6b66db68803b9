/// <summary>
/// One static flag for whether the key is held, readable and settable from anywhere.
/// </summary>
public static class KeyStorage
{
    public static bool HasKey { get; set; }
}
