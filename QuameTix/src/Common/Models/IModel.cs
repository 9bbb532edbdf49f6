namespace QuameTix.Common.Models
{
    /// <summary>
    /// A model that copies itself field by field: CopyTo returns a new instance with the same
    /// values, CopyFrom overwrites this instance with the values of another.
    /// </summary>
    public interface IModel<T>
    {
        T CopyTo();

        void CopyFrom(T baseObject);
    }
}
