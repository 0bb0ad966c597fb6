namespace sps_signer
{
	partial class PincodeForm
	{
		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			promptLabel = new System.Windows.Forms.Label();
			tokenLabel = new System.Windows.Forms.Label();
			pincodeTextBox = new System.Windows.Forms.TextBox();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// promptLabel
			// 
			promptLabel.AutoSize = true;
			promptLabel.Location = new System.Drawing.Point(12, 12);
			promptLabel.Name = "promptLabel";
			promptLabel.Text = "Введите PIN-код ключевого контейнера для токена";
			// 
			// tokenLabel
			// 
			tokenLabel.AutoSize = true;
			tokenLabel.Location = new System.Drawing.Point(12, 34);
			tokenLabel.Name = "tokenLabel";
			// 
			// pincodeTextBox
			// 
			pincodeTextBox.Location = new System.Drawing.Point(12, 60);
			pincodeTextBox.Name = "pincodeTextBox";
			pincodeTextBox.Size = new System.Drawing.Size(316, 20);
			pincodeTextBox.TabIndex = 0;
			pincodeTextBox.UseSystemPasswordChar = true;
			// 
			// okButton
			// 
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new System.Drawing.Point(172, 96);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 1;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(253, 96);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 2;
			cancelButton.Text = "Отмена";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// PincodeForm
			// 
			AcceptButton = okButton;
			CancelButton = cancelButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(340, 131);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			Controls.Add(pincodeTextBox);
			Controls.Add(tokenLabel);
			Controls.Add(promptLabel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PincodeForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "PIN-код";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label promptLabel;
		private System.Windows.Forms.Label tokenLabel;
		private System.Windows.Forms.TextBox pincodeTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
	}
}
