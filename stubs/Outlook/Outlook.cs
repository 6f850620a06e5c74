// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook), which cannot be had
// here: the interfaces, enums and delegates the add-in uses, with only the members it calls.
// OutlookHost implements them.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// This stub has only two values; the interop enum also has contact, task, note, post and other
    /// item types.
    /// </summary>
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }

    /// <summary>
    /// This enum is empty in the stub, whereas the interop enum defines olOriginator, olTo, olCC
    /// and olBCC.
    /// </summary>
    public enum OlMailRecipientType { }

    public interface _Application
    {
        NameSpace Session { get; }
        _Explorers Explorers { get; }
        _Explorer ActiveExplorer();
    }

    public interface Application : _Application
    {
    }

    public interface _Explorers
    {
        int Count { get; }
    }

    public interface _Explorer
    {
        Selection Selection { get; }
        MAPIFolder CurrentFolder { get; }
    }

    public interface Selection
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface PropertyPages
    {
    }

    public delegate void NameSpaceEvents_OptionsPagesAddEventHandler(PropertyPages Pages, MAPIFolder Folder);

    public interface NameSpace
    {
        string CurrentProfileName { get; }
        Store DefaultStore { get; }
        event NameSpaceEvents_OptionsPagesAddEventHandler OptionsPagesAdd;
    }

    public interface Store
    {
        string StoreID { get; }
    }

    public interface MAPIFolder
    {
        string StoreID { get; }
        string EntryID { get; }
        OlItemType DefaultItemType { get; }
        PropertyAccessor PropertyAccessor { get; }
    }

    public interface PropertyAccessor
    {
        object GetProperty(string SchemaName);
        void SetProperty(string SchemaName, object Value);
    }

    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_OpenEventHandler Open;
    }

    public interface _MailItem
    {
        string Subject { get; }
        string SenderEmailAddress { get; }
    }

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }
}
