/*
 * Shows the newest entries of chat list 0 in a table of at most two rows and reloads it when
 * UpdateNewChat is called. numberInTableView stores the row count in MaxIndex, which tableView
 * then uses to map a cell to a message, so the count must be taken before cells are filled.
 */
using UnityEngine;

public class MainWorldChat : JalralinUICtrl
{
    private int MaxIndex;
    public JalralinTable _table;

    public void Start()
    {
        // Registers this object under the same name as UpdateNewChat, the method that reloads the
        // table.
        TEBaseModel.Manager().RegisterViewObject("UpdateNewChat", gameObject);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void Awake()
    {
        base.Awake();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public void UpdateNewChat(int currentState)
    {
        _table.reload();
    }
    public override int numberInTableView(JalralinTable table)
    {

        var datalist = ChatSysData.Manager().ChatById(0);
        if (datalist == null)
        {
            return 0;
        }
        // Caps the row count at two and records it in MaxIndex for tableView.
        if (datalist.Count > 2)
        {
            MaxIndex = 2;
            return 2;
        }
        else
        {
            MaxIndex = datalist.Count;
            return datalist.Count;
        }
    }

    public override void tableView(JalralinTable table, GameObject tableCell)
    {

        // The cell's name is read as its row index.
        int index = int.Parse(tableCell.name);

        // Counts back from the end of the list: with 5 messages and MaxIndex 2, cell 0 shows item
        // 3 and cell 1 shows item 4, so the last two appear oldest first.
        ChatBase tempitem = ChatSysData.Manager().ChatById(0)[ChatSysData.Manager().ChatById(0).Count - (MaxIndex - index)];
        string tempstr = tempitem.msg;
        if (tempitem.userID == JalralinAccount.Manager().UserID)
        {
            // Lines sent by the local player get an inline markup prefix so they stand out.
            tempstr = "[00ff00]" + tempitem.msg;
        }
      
        TEPublicFunc.FillLabel(tableCell.transform, "LabelName", tempstr, true);
    }
}
