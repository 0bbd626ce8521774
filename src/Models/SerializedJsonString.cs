namespace JW_Scheduler.Models
{
    /// <summary>
    /// The same shared-data document as Payload: one field "data".
    /// </summary>
    public class SerializedJsonString<T> : Payload<T>
    {
        public SerializedJsonString() { }
        public SerializedJsonString(T data) : base(data) { }
    }
}
