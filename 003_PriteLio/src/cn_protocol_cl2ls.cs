/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_protocol_cl2ls
{
}
