namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    /// Value wrappers; the setters are internal and marked for testing and deserialisation only.
    /// </summary>
    public interface IIntegerType
    {
        public int Value { get; [ForTestingAndDeserializingOnly] internal set; }
    }

    public interface IDoubleType
    {
        public double Value { get; [ForTestingAndDeserializingOnly] internal set; }
    }

    public interface IStringType
    {
        public string Value { get; [ForTestingAndDeserializingOnly] internal set; }
    }
}
