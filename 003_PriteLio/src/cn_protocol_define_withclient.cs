/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_protocol_define_withclient
{
}
