/// <summary>
/// Empty placeholder class.
/// </summary>
public class cn_protocol_fe2cl
{
}
