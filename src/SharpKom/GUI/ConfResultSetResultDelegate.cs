namespace SharpKom.GUI
{
    /// <summary>Hands on the conferences picked in a dialog.</summary>
    public delegate void ConfResultSetResultDelegate(uint[] confNumbers);
}
