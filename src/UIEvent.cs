/// <summary>
/// A UI control event slot on the HuD; nothing reads or raises it.
/// </summary>
public class UIEvent
{
}
