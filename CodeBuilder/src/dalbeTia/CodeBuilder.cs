using System.Management;
using System.Windows.Forms;

/// <summary>
/// Declared outside dalbeTia, so it is global. Its integer values are explicit; renumbering changes
/// what any int cast yields.
/// </summary>
public enum FillListViewEnum
{
    selectshow = 0,
    selectp = 1,
    updateshow = 2,
    updatep = 3,
    insertshow = 4,
    deleteshow = 5,
}

namespace dalbeTia
{
    public enum lvopenum
    {
        SelectAll,
        NotSelectAll,
        Anglophobia,
        cSelectAll,
        cNotSelectAll,
        cAnglophobia,
        SaveSet,
        cSaveSet
    };

    public enum cLanguages
    {
        CS,
        Java
    }

}
