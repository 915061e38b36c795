namespace SerialCom
{
    /// <summary>
    /// One entry of the port list; AvailableComCbobox shows and selects it through "com".
    /// </summary>
    public class customer
    {
        public string com { get; set; }
    }
}
