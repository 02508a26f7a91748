namespace BrariRex.License.Forms
{
    partial class InvalidLicenseForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textMessage = new System.Windows.Forms.TextBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.textClientId = new System.Windows.Forms.TextBox();
            this.labelClientName = new System.Windows.Forms.Label();
            this.textClientName = new System.Windows.Forms.TextBox();
            this.buttonCreateRequest = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.saveRequestDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // textMessage
            // 
            this.textMessage.Location = new System.Drawing.Point(12, 12);
            this.textMessage.Multiline = true;
            this.textMessage.Name = "textMessage";
            this.textMessage.ReadOnly = true;
            this.textMessage.Size = new System.Drawing.Size(410, 70);
            this.textMessage.TabIndex = 0;
            this.textMessage.TabStop = false;
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(12, 95);
            this.labelClientId.Name = "labelClientId";
            this.labelClientId.Size = new System.Drawing.Size(110, 13);
            this.labelClientId.TabIndex = 1;
            this.labelClientId.Text = "Identyfikator klienta:";
            // 
            // textClientId
            // 
            this.textClientId.Location = new System.Drawing.Point(140, 92);
            this.textClientId.Name = "textClientId";
            this.textClientId.Size = new System.Drawing.Size(282, 20);
            this.textClientId.TabIndex = 2;
            // 
            // labelClientName
            // 
            this.labelClientName.AutoSize = true;
            this.labelClientName.Location = new System.Drawing.Point(12, 125);
            this.labelClientName.Name = "labelClientName";
            this.labelClientName.Size = new System.Drawing.Size(80, 13);
            this.labelClientName.TabIndex = 3;
            this.labelClientName.Text = "Nazwa klienta:";
            // 
            // textClientName
            // 
            this.textClientName.Location = new System.Drawing.Point(140, 122);
            this.textClientName.Name = "textClientName";
            this.textClientName.Size = new System.Drawing.Size(282, 20);
            this.textClientName.TabIndex = 4;
            // 
            // buttonCreateRequest
            // 
            this.buttonCreateRequest.Location = new System.Drawing.Point(12, 160);
            this.buttonCreateRequest.Name = "buttonCreateRequest";
            this.buttonCreateRequest.Size = new System.Drawing.Size(200, 25);
            this.buttonCreateRequest.TabIndex = 5;
            this.buttonCreateRequest.Text = "Utwórz wniosek o licencję...";
            this.buttonCreateRequest.UseVisualStyleBackColor = true;
            this.buttonCreateRequest.Click += new System.EventHandler(this.buttonCreateRequest_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(322, 160);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(100, 25);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Zamknij";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // saveRequestDialog
            // 
            this.saveRequestDialog.DefaultExt = "req";
            this.saveRequestDialog.FileName = "wniosek.req";
            this.saveRequestDialog.Filter = "Wniosek o licencję (*.req)|*.req|Wszystkie pliki (*.*)|*.*";
            // 
            // InvalidLicenseForm
            // 
            this.AcceptButton = this.buttonCreateRequest;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(434, 197);
            this.Controls.Add(this.textMessage);
            this.Controls.Add(this.labelClientId);
            this.Controls.Add(this.textClientId);
            this.Controls.Add(this.labelClientName);
            this.Controls.Add(this.textClientName);
            this.Controls.Add(this.buttonCreateRequest);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvalidLicenseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Licencja";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textMessage;
        private System.Windows.Forms.Label labelClientId;
        private System.Windows.Forms.TextBox textClientId;
        private System.Windows.Forms.Label labelClientName;
        private System.Windows.Forms.TextBox textClientName;
        private System.Windows.Forms.Button buttonCreateRequest;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.SaveFileDialog saveRequestDialog;
    }
}
