/*
 * Kinds of WPF controls a field can use.
 */
namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 字段使用的Wpf控件类型
    /// </summary>
    public enum WpfCtrlType
    {
        Text = 0,
        Label = 1,
        /// <summary>
        /// Unnumbered members continue from the previous one, so DateTime is 3 and Time is 4.
        /// </summary>
        Date = 2, DateTime, Time,
        Combo = 5, ListBox, CheckBox, Password, EasySearch = 9, CheckBoxList,

        RichText = 11,
        FolderPicker = 12, FilePicker, FontPicker, ColorPicker, Uploader, Custom
    }
}
