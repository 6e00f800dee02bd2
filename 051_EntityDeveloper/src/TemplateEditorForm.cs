/*
 * Dialog for editing one template or creating a new one. The one-argument constructor opens an
 * existing template: its name, file and text are filled in, and system templates are shown
 * read-only. The parameterless constructor switches to creation mode instead: the file box and
 * browse button become usable, the load-from list is filled from the template system, and OK stays
 * disabled until both name and file are given. On OK, edit mode writes back only what changed,
 * while creation mode writes the text to the chosen file and registers it. Callers read IsModified
 * afterwards to learn whether anything was saved.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Devart.Common;

namespace EntityDeveloper
{
  public class TemplateEditorForm : Form
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btOk;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Label lbName;
    private System.Windows.Forms.TextBox tbName;
    private System.Windows.Forms.TextBox tbFilename;
    private System.Windows.Forms.Button btSave;
    private System.Windows.Forms.SaveFileDialog sfdSave;
    private System.Windows.Forms.RichTextBox rtbText;
    private System.Windows.Forms.Label lbText;
    private System.Windows.Forms.ComboBox cbTemplateLoad;
    private System.Windows.Forms.Label lbFileName;
    private System.Windows.Forms.Label lbTemplateLoad;

    /// <summary>
    /// The template being edited; null in creation mode until OK registers a new one.
    /// </summary>
    private TemplateItem template;
    private bool readOnly = false;
    private bool isLoadFileDialog = false;
    /// <summary>
    /// RTF snapshot of the text taken at load; OK compares against it to decide whether the file
    /// must be rewritten.
    /// </summary>
    private string initialText = string.Empty;
    private bool isModified = false;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.btOk = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.lbName = new System.Windows.Forms.Label();
      this.tbName = new System.Windows.Forms.TextBox();
      this.tbFilename = new System.Windows.Forms.TextBox();
      this.btSave = new System.Windows.Forms.Button();
      this.sfdSave = new System.Windows.Forms.SaveFileDialog();
      this.rtbText = new System.Windows.Forms.RichTextBox();
      this.lbText = new System.Windows.Forms.Label();
      this.cbTemplateLoad = new System.Windows.Forms.ComboBox();
      this.lbFileName = new System.Windows.Forms.Label();
      this.lbTemplateLoad = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // lbTemplateLoad
      // 
      this.lbTemplateLoad.AutoSize = true;
      this.lbTemplateLoad.Location = new System.Drawing.Point(9, 110);
      this.lbTemplateLoad.Name = "lbTemplateLoad";
      this.lbTemplateLoad.Size = new System.Drawing.Size(139, 13);
      this.lbTemplateLoad.TabIndex = 8;
      this.lbTemplateLoad.Text = "&Load from existing template:";
      this.lbTemplateLoad.Visible = false;
      // 
      // btOk
      // 
      this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOk.Location = new System.Drawing.Point(522, 512);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(75, 23);
      this.btOk.TabIndex = 0;
      this.btOk.Text = "OK";
      this.btOk.UseVisualStyleBackColor = true;
      this.btOk.Click += new System.EventHandler(this.btOk_Click);
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(603, 512);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 1;
      this.btCancel.Text = "Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      // 
      // lbName
      // 
      this.lbName.AutoSize = true;
      this.lbName.Location = new System.Drawing.Point(9, 10);
      this.lbName.Name = "lbName";
      this.lbName.Size = new System.Drawing.Size(85, 13);
      this.lbName.TabIndex = 2;
      this.lbName.Text = "Template &name:";
      // 
      // tbName
      // 
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.Location = new System.Drawing.Point(10, 31);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(417, 21);
      this.tbName.TabIndex = 2;
      this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
      this.tbName.Leave += new System.EventHandler(this.tbName_Leave);
      this.tbName.Validating += new System.ComponentModel.CancelEventHandler(this.tbName_Validating);
      // 
      // tbFilename
      // 
      this.tbFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbFilename.Location = new System.Drawing.Point(10, 82);
      this.tbFilename.Name = "tbFilename";
      this.tbFilename.ReadOnly = true;
      this.tbFilename.Size = new System.Drawing.Size(417, 21);
      this.tbFilename.TabIndex = 6;
      this.tbFilename.TextChanged += new System.EventHandler(this.tbFilename_TextChanged);
      // 
      // btSave
      // 
      this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.btSave.Location = new System.Drawing.Point(436, 81);
      this.btSave.Name = "btSave";
      this.btSave.Size = new System.Drawing.Size(24, 22);
      this.btSave.TabIndex = 7;
      this.btSave.Text = "...";
      this.btSave.UseVisualStyleBackColor = true;
      this.btSave.Visible = false;
      this.btSave.Click += new System.EventHandler(this.btSave_Click);
      // 
      // sfdSave
      // 
      this.sfdSave.DefaultExt = "tmpl";
      this.sfdSave.Filter = "Entity Developer Templates (*.tmpl)|*.tmpl";
      this.sfdSave.Title = "Save Template As";
      // 
      // rtbText
      // 
      this.rtbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.rtbText.Location = new System.Drawing.Point(10, 183);
      this.rtbText.Name = "rtbText";
      this.rtbText.Size = new System.Drawing.Size(667, 320);
      this.rtbText.TabIndex = 10;
      this.rtbText.Text = "";
      // 
      // lbText
      // 
      this.lbText.AutoSize = true;
      this.lbText.Location = new System.Drawing.Point(9, 162);
      this.lbText.Name = "lbText";
      this.lbText.Size = new System.Drawing.Size(80, 13);
      this.lbText.TabIndex = 10;
      this.lbText.Text = "Template &text:";
      // 
      // cbTemplateLoad
      // 
      this.cbTemplateLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbTemplateLoad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTemplateLoad.FormattingEnabled = true;
      this.cbTemplateLoad.Location = new System.Drawing.Point(10, 133);
      this.cbTemplateLoad.Name = "cbTemplateLoad";
      this.cbTemplateLoad.Size = new System.Drawing.Size(417, 21);
      this.cbTemplateLoad.TabIndex = 8;
      this.cbTemplateLoad.Visible = false;
      this.cbTemplateLoad.SelectedValueChanged += new System.EventHandler(this.cbTemplateLoad_SelectedValueChanged);
      // 
      // lbFileName
      // 
      this.lbFileName.AutoSize = true;
      this.lbFileName.Location = new System.Drawing.Point(9, 59);
      this.lbFileName.Name = "lbFileName";
      this.lbFileName.Size = new System.Drawing.Size(74, 13);
      this.lbFileName.TabIndex = 5;
      this.lbFileName.Text = "Template &File:";
      // 
      // TemplateEditorForm
      // 
      this.AcceptButton = this.btOk;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(687, 544);
      this.Controls.Add(this.lbFileName);
      this.Controls.Add(this.lbTemplateLoad);
      this.Controls.Add(this.cbTemplateLoad);
      this.Controls.Add(this.lbText);
      this.Controls.Add(this.rtbText);
      this.Controls.Add(this.tbFilename);
      this.Controls.Add(this.btSave);
      this.Controls.Add(this.tbName);
      this.Controls.Add(this.lbName);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOk);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(695, 578);
      this.Name = "TemplateEditorForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Template Editor";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// The chained call assigns a null Template, and the setter ignores it because null equals the
    /// current value. So no fields are filled before creation mode is set up here.
    /// </summary>
    public TemplateEditorForm()
      : this(null)
    {
      isLoadFileDialog = true;
      tbFilename.ReadOnly = false;
      btSave.Visible = true;
      lbTemplateLoad.Visible = true;
      cbTemplateLoad.Visible = true;
      btOk.Enabled = false;
      foreach (TemplateItem templateItem in TemplateSystem.TemplatesItems)
        cbTemplateLoad.Items.Add(templateItem);
    }


    public TemplateEditorForm(TemplateItem template)
    {
      InitializeComponent();
      Template = template;
    }

    private void tbFilename_TextChanged(object sender, EventArgs e)
    {
      // OK is enabled only while both the file name and the template name are non-empty; the name
      // box applies the same rule.
      if (!string.IsNullOrEmpty(tbFilename.Text) && !string.IsNullOrEmpty(tbName.Text))
        btOk.Enabled = true;
      else
        btOk.Enabled = false;
    }

    private void btSave_Click(object sender, EventArgs e)
    {
      // With no file name yet, the dialog starts in the current directory; otherwise it starts
      // from the typed path.
      if (tbFilename.Text == string.Empty)
        sfdSave.InitialDirectory = Environment.CurrentDirectory;
      else    
        sfdSave.FileName = tbFilename.Text;

      if (sfdSave.ShowDialog() == DialogResult.OK)
        tbFilename.Text = sfdSave.FileName;
    }

    private void tbName_TextChanged(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(tbFilename.Text) && !string.IsNullOrEmpty(tbName.Text))
        btOk.Enabled = true;
      else
        btOk.Enabled = false;
    }

    private void tbName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      string validName = tbName.Text;

      // Both checks can run on one pass, so an invalid name that also matches an existing template
      // shows two messages.
      if (!NamesValidator.IsValidIdentifier(validName))
      {
        if (string.IsNullOrEmpty(validName))
          MessageBox.Show("The name of the template cannot be empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        else        
          MessageBox.Show("The name of the template is not valid.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
        tbName.Select(0, tbName.Text.Length);
      }

      // A name that matches an existing template is rejected, unless it is the edited template's
      // own name.
      if (TemplateSystem.IsTemplateExist(validName) && (template == null || validName != template.Name))
      {
        MessageBox.Show(String.Format("An template named '{0}' already exists. Please choose a different name.", validName), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
        tbName.Select(0, tbName.Text.Length);
      }
    }

    private void tbName_Leave(object sender, EventArgs e)
    {
      // Stops the name box from validating when the user is heading for Cancel or the form is
      // read-only, so the dialog can close without a valid name.
      if (btCancel.Focused || readOnly)
        tbName.CausesValidation = false;
    }

    private void btOk_Click(object sender, EventArgs e)
    {
      // For a system template this returns before saving; the button's OK result still closes the
      // form.
      if (template != null && template.IsSystem)
        return;

      try
      {
        if (!isLoadFileDialog)
        {
          if (template.Name != tbName.Text)
          {
            template.Name = tbName.Text;
            TemplateSystem.SaveCustomTemplates();
            isModified = true;
          }

          // The text is rendered with the template file's folder as the working directory before
          // it is saved.
          if (String.Compare(initialText, rtbText.Rtf) != 0)
          {
            using (new DirectoryChanger(Path.GetDirectoryName(template.FileName)))
              template.Render(rtbText.Text);
            File.WriteAllText(template.FileName, rtbText.Text, Encoding.Default);
            isModified = true;
          }
        }
        else
        {
          if (string.IsNullOrEmpty(tbFilename.Text))
          {
            MessageBox.Show("The file name of the template cannot be empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Resetting DialogResult keeps the form open so the user can correct the input.
            this.DialogResult = DialogResult.None;
            return;
          }

          if (string.IsNullOrEmpty(tbName.Text))
          {
            MessageBox.Show("The name of the template cannot be empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.DialogResult = DialogResult.None;
            return;
          }

          File.WriteAllText(tbFilename.Text, rtbText.Text, Encoding.Default);
          template = TemplateSystem.AddTemplate(tbName.Text, tbFilename.Text);
          isModified = true;
        }
      }
      catch (Exception E)
      {
        MessageBox.Show(E.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.DialogResult = DialogResult.None;
      }
    }

    private void cbTemplateLoad_SelectedValueChanged(object sender, EventArgs e)
    {
      // Only the selected template's text is copied into the editor; the name and file boxes are
      // left as they are.
      if (cbTemplateLoad.SelectedItem != null && cbTemplateLoad.SelectedItem is TemplateItem)
      {
        TemplateItem selectedTemplate = cbTemplateLoad.SelectedItem as TemplateItem;
        if (File.Exists(selectedTemplate.FileName))
        {
          using (StreamReader s = new StreamReader(selectedTemplate.FileName))
          {
            using (AutoDecoderStreamReader reader = new AutoDecoderStreamReader(s))
              rtbText.Text = reader.ReadToEnd();
          }
        }
      }
    }

    #region Properties

    public bool ReadOnly
    {
      get { return readOnly; }
      set
      {
        // Runs only when the value changes; it locks the three inputs, hides OK and turns Cancel
        // into Close.
        if (readOnly != value)
        {
          readOnly = value;
          tbName.ReadOnly = true;
          tbFilename.ReadOnly = true;
          rtbText.ReadOnly = true;
          btOk.Visible = false;
          btCancel.Text = "&Close";
        }
      }
    }

    public TemplateItem Template
    {
      get { return template; }
      set
      {
        if (template != value)
        {
          template = value;

          if (template != null && template.IsSystem)
            ReadOnly = true;

          tbName.Text = template.Name;
          tbFilename.Text = template.FileName;

          try
          {
            if (File.Exists(template.FileName))
            {
              rtbText.Text = File.ReadAllText(template.FileName, Encoding.Default);
              initialText = rtbText.Rtf;
            }

            // In edit mode the hidden load-from row is closed up: the text box moves from Y 183 to
            // 131 and grows from 320 to 372 high.
            if (!isLoadFileDialog)
            {
              lbText.Location = new System.Drawing.Point(lbText.Location.X, lbText.Location.Y - 52);
              rtbText.Location = new System.Drawing.Point(rtbText.Location.X, rtbText.Location.Y - 52);
              rtbText.Size = new Size(rtbText.Size.Width, rtbText.Size.Height + 52);
            }
          }
          catch (Exception E)
          {
            MessageBox.Show("Can't load template file. " + E.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }

    public bool IsModified
    {
      get { return isModified; }
    }

    #endregion
  }
}
