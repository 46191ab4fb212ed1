namespace BmuEdit
{
    /// <summary>
    /// Delegate to set message on front end
    /// </summary>
    /// <param name="message"></param>
    public delegate void StatusMessageCallback(string message);
}
