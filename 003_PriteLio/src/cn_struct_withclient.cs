/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_struct_withclient
{
}
