/*
 * Puts the provider's DB2 tools toolbar into the IDE. AddMenuItem creates the bar through the
 * host's command bars, then calls AddButton once per tool, and AddButton adds a caption-only
 * button, labels it from the string table and hooks its click handler; each button it returns is
 * kept in a member of the partial class.
 */
namespace IBM.Data.Tools.Provider.DB2
{
    using IBM.Data.Tools.Provider.Package.Common;
    using IBM.Data.Tools.Utilities.Common;
    using Microsoft.VisualStudio.CommandBars;

    public partial class DB2VSProvider
    {
        /// <summary>
        /// Adds the DB2 tools toolbar to the IDE, one button a tool, each wired to its _Click
        /// handler. Nothing is added where no IDE hosts the provider.
        /// </summary>
        private void AddMenuItem()
        {
            if (VSServiceProvider.DteInst == null)
                return;

            CommandBars commandBars = (CommandBars)VSServiceProvider.DteInst.CommandBars;
            // MenuBar false and Temporary true: an ordinary bar that the host drops when it
            // closes, so each start adds it again.
            CommandBar toolbar = commandBars.Add(CNLS.loadString("DB2_TOOLS"), MsoBarPosition.msoBarTop, false, true);
            // Buttons land in call order, left to right; keeping each one in a member keeps a
            // reference to the object whose Click event carries its handler.
            devctrCmdBarButton = AddButton(toolbar, "DB2_DEVCTR", devctr_Click);
            ctlctrCmdBarButton = AddButton(toolbar, "DB2_CTLCTR", ctlctr_Click);
            replctrCmdBarButton = AddButton(toolbar, "DB2_REPLCTR", replctr_Click);
            cmdctrCmdBarButton = AddButton(toolbar, "DB2_CMDCTR", cmdctr_Click);
            taskctrCmdBarButton = AddButton(toolbar, "DB2_TASKCTR", taskctr_Click);
            hlthctrCmdBarButton = AddButton(toolbar, "DB2_HLTHCTR", hlthctr_Click);
            jrnlctrCmdBarButton = AddButton(toolbar, "DB2_JRNLCTR", jrnlctr_Click);
            infoctrCmdBarButton = AddButton(toolbar, "DB2_INFOCTR", infoctr_Click);
            odsBarButton = AddButton(toolbar, "DB2_ODS", ods_Click);
            odaBarButton = AddButton(toolbar, "DB2_ODA", oda_Click);
            idaBarButton = AddButton(toolbar, "DB2_IDA", ida_Click);
            querytunerBarButton = AddButton(toolbar, "DB2_QUERYTUNER", querytuner_Click);
            // A new command bar starts hidden, so it is shown only once every button is on it.
            toolbar.Visible = true;
        }

        private static CommandBarButton AddButton(CommandBar toolbar, string captionKey, _CommandBarButtonEvents_ClickEventHandler click)
        {
            CommandBarButton button = (CommandBarButton)toolbar.Controls.Add(MsoControlType.msoControlButton);
            button.Caption = CNLS.loadString(captionKey);
            // Caption style only, so no button needs an icon.
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Click += click;
            return button;
        }
    }
}
