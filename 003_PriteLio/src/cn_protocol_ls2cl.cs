/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_protocol_ls2cl
{
}
