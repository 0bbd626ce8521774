namespace JW_Scheduler.Models
{
    /// <summary>
    /// The same shared-data document as Payload: one field "data".
    /// </summary>
    public class FirestoreBytesData<T> : Payload<T>
    {
        public FirestoreBytesData() { }
        public FirestoreBytesData(T data) : base(data) { }
    }
}
