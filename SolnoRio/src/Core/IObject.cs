namespace SolnoRio.Core
{
    /// <summary>
    /// Marks every engine object; BaseObject implements it.
    /// </summary>
    public interface IObject
    {
    }
}
