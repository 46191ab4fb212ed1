#region Using Directives

#endregion

namespace BmuEdit
{
    /// <summary>
    /// Functions supported by the underlying serial data
    /// </summary>
    public interface BmuSerial
    {
        void OpenPort();
        void ClosePort();
        uint WriteToPort(byte[] yOut);
        byte[] ReadFromPort();
    }
}
