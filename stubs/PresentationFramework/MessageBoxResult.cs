// Stand-in for WPF (not on Mono): the result of a message box, as BaseViewVirtualList's signatures name it.
namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
