/// <summary>
/// An empty class: it declares no fields or methods and holds no data.
/// </summary>
public class cn_define_withClient
{
}
