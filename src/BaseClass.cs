namespace drateTra
{
    /// <summary>
    /// 基类
    /// </summary>
    internal class BaseClass
    {
    }
}
