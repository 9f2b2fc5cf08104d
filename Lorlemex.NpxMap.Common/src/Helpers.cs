namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    /// Value wrappers; the wrapped value is read-only.
    /// </summary>
    public interface IIntegerType
    {
        public int Value { get; }
    }

    public interface IDoubleType
    {
        public double Value { get; }
    }

    public interface IStringType
    {
        public string Value { get; }
    }
}
