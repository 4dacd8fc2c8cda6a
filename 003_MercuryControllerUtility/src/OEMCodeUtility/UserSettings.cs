/*
 * Edits the persisted application settings in Settings.Default. Most text boxes and check boxes
 * are data-bound with OnPropertyChanged, so typing in them, or a Browse handler writing a chosen
 * folder into them, goes straight into the settings. Command mode and debug level have no binding
 * and are written by event handlers instead. Closing the form saves everything, and warns first
 * when the debug file name has changed.
 */
#region

using System;
using System.Globalization;
using System.Windows.Forms;
using OEMCodeUtility.Properties;

#endregion

namespace OEMCodeUtility
{
  public partial class UserSettings : Form
  {
    /// <summary>
    /// Debug file name as it stood when the dialog opened. It is compared on closing because the
    /// bound text box writes edits directly into the setting.
    /// </summary>
    private string SaveDebugFileName;

    public UserSettings()
    {
      InitializeComponent();
      // The radio pair mirrors the stored boolean; any change handler this triggers writes back
      // the same value.
      if (Settings.Default.CommandModeString)
        ModeStringCmd.Checked = true;
      else
        ModecfgCmnd.Checked = true;
      // The index must lie in 0..3, the combo's four items. Setting it fires
      // ComboDebugLevel_SelectedIndexChanged, which stores the same index.
      ComboDebugLevel.SelectedIndex = Settings.Default.DebugLevel;
      SaveDebugFileName = Settings.Default.DebugFileName;
      // The server name box is editable only while the Linux tester is enabled;
      // EnableLinuxTest_CheckedChanged keeps this in step afterwards.
      if (!chkLinuxTester.Checked)
      {
        textLinuxServer.Enabled = false;
      }
    }

    private void PanelDir_Click(object sender, EventArgs e)
    {
      var v = new FolderBrowserDialog();
      v.SelectedPath = Settings.Default.FirmwareDirectory;
      v.Description = "Select preferred firmware directory";
      v.RootFolder = Environment.SpecialFolder.MyComputer;
      var result = v.ShowDialog();
      // Writing the bound text box, not the setting, lets the binding push the path into
      // Settings.Default. Cancel leaves it unchanged.
      if (result == DialogResult.OK) PanelFWDirectory.Text = v.SelectedPath;
    }

    private void SIODir_Click(object sender, EventArgs e)
    {
      var v = new FolderBrowserDialog();
      v.Description = "Select preferred  SIO firmware directory";
      v.RootFolder = Environment.SpecialFolder.MyComputer;
      v.SelectedPath = Settings.Default.SIOFWDirectory;
      var result = v.ShowDialog();
      if (result == DialogResult.OK) SIOFWDirectory.Text = v.SelectedPath;
    }

    private void CmdExeDir_Click(object sender, EventArgs e)
    {
      var v = new FolderBrowserDialog();
      v.Description = "Select preferred command file directory";
      v.RootFolder = Environment.SpecialFolder.Desktop;
      v.SelectedPath = Settings.Default.ExeFileDirectory;
      // An empty stored path starts the browser in the user's documents folder instead.
      if (v.SelectedPath.Length == 0)
        v.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      var result = v.ShowDialog();
      if (result == DialogResult.OK) CmdDirectory.Text = v.SelectedPath;
    }

    private void scpSysDir_Click(object sender, EventArgs e)
    {
      var v = new FolderBrowserDialog();
      v.Description = "Select preferred SCP_SYS.INI directory";
      v.RootFolder = Environment.SpecialFolder.MyComputer;
      v.SelectedPath = Settings.Default.SCP_SYSDirectory;
      var result = v.ShowDialog();
      if (result == DialogResult.OK) scpSys.Text = v.SelectedPath;
    }

    private void cmdMode_CheckChanged(object sender, EventArgs e)
    {
      if (ModecfgCmnd.Checked)
        Settings.Default.CommandModeString = false;
      else
        Settings.Default.CommandModeString = true;
    }

    private void cmdModeString_CheckChanged(object sender, EventArgs e)
    {
      if (ModeStringCmd.Checked)
        Settings.Default.CommandModeString = true;
      else
        Settings.Default.CommandModeString = false;
    }

    private void ComboDebugLevel_SelectedIndexChanged(object sender, EventArgs e)
    {
      Settings.Default.DebugLevel = ComboDebugLevel.SelectedIndex;
    }

    private void UserSettings_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The comparison is case-sensitive, so changing only the case of the name also triggers the
      // notice.
      if (String.Compare(Settings.Default.DebugFileName, SaveDebugFileName) != 0)
        MessageBox.Show("You must Restart Application for file name change to take affect", "User Properties");
      // Closing the dialog in any way saves all changes made while it was open.
      Settings.Default.Save();
      MessageBox.Show("Personal Settings Saved", "User Properties");
    }

    private void DebugFileName_TextChanged(object sender, EventArgs e)
    {
    }

    private void EnableLinuxTest_CheckedChanged(object sender, EventArgs e)
    {
      // The sender is chkLinuxTester, the only control wired to this handler.
      textLinuxServer.Enabled = ((CheckBox) sender).Checked;
    }

    private void TextCmdDir_Click(object sender, EventArgs e)
    {
      var v = new FolderBrowserDialog();
      v.Description = "Select preferred Text Command file directory";
      v.RootFolder = Environment.SpecialFolder.Desktop;
      v.SelectedPath = Settings.Default.TextCommandDirectory;
      if (v.SelectedPath.Length == 0)
        v.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      var result = v.ShowDialog();
      if (result == DialogResult.OK) TextCmdDirectory.Text = v.SelectedPath;
    }

    private void ChooseFont_Click(object sender, EventArgs e)
    {
      if (fontDialog1.ShowDialog() == DialogResult.OK)
      {
        // The font is stored as "family,size" using the invariant culture, so Arial at 9.75 gives
        // "Arial,9.75" whatever the locale's decimal separator. The notice appears only when this
        // differs from the current text.
        if (String.Compare(FontText.Text, fontDialog1.Font.FontFamily.Name + "," + fontDialog1.Font.Size.ToString(CultureInfo.InvariantCulture)) != 0)
          MessageBox.Show("You must Restart Application for font change to take affect", "User Properties");
        FontText.Text = fontDialog1.Font.FontFamily.Name + "," + fontDialog1.Font.Size.ToString(CultureInfo.InvariantCulture);
      }
    }
  }
}
