namespace KiwiCommonDatabase
{
    /// <summary>
    /// Base of every table model. Each public read/write property of a model is a column, keyed on its
    /// <c>id</c>, so this class declares none.
    /// </summary>
    public abstract class BaseDbModel
    {
    }
}
