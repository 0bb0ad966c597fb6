namespace sps_signer
{
	partial class ConfigForm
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
			urlLabel = new System.Windows.Forms.Label();
			urlTextBox = new System.Windows.Forms.TextBox();
			intervalLabel = new System.Windows.Forms.Label();
			intervalUpDown = new System.Windows.Forms.NumericUpDown();
			autostartCheckBox = new System.Windows.Forms.CheckBox();
			clientsLabel = new System.Windows.Forms.Label();
			clientsPanel = new System.Windows.Forms.FlowLayoutPanel();
			tokenLabel = new System.Windows.Forms.Label();
			tokenTextBox = new System.Windows.Forms.TextBox();
			addButton = new System.Windows.Forms.Button();
			tokenLinkButton = new System.Windows.Forms.Button();
			startButton = new System.Windows.Forms.Button();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)intervalUpDown).BeginInit();
			SuspendLayout();
			// 
			// urlLabel
			// 
			urlLabel.AutoSize = true;
			urlLabel.Location = new System.Drawing.Point(12, 9);
			urlLabel.Name = "urlLabel";
			urlLabel.Text = "Адрес сервиса:";
			// 
			// urlTextBox
			// 
			urlTextBox.Location = new System.Drawing.Point(12, 25);
			urlTextBox.Name = "urlTextBox";
			urlTextBox.Size = new System.Drawing.Size(456, 20);
			urlTextBox.TabIndex = 0;
			// 
			// intervalLabel
			// 
			intervalLabel.AutoSize = true;
			intervalLabel.Location = new System.Drawing.Point(12, 56);
			intervalLabel.Name = "intervalLabel";
			intervalLabel.Text = "Интервал опроса, сек:";
			// 
			// intervalUpDown
			// 
			intervalUpDown.Location = new System.Drawing.Point(140, 54);
			intervalUpDown.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
			intervalUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			intervalUpDown.Name = "intervalUpDown";
			intervalUpDown.Size = new System.Drawing.Size(80, 20);
			intervalUpDown.TabIndex = 1;
			intervalUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
			// 
			// autostartCheckBox
			// 
			autostartCheckBox.AutoSize = true;
			autostartCheckBox.Location = new System.Drawing.Point(240, 55);
			autostartCheckBox.Name = "autostartCheckBox";
			autostartCheckBox.TabIndex = 2;
			autostartCheckBox.Text = "Запускать при входе в систему";
			autostartCheckBox.UseVisualStyleBackColor = true;
			// 
			// clientsLabel
			// 
			clientsLabel.AutoSize = true;
			clientsLabel.Location = new System.Drawing.Point(12, 84);
			clientsLabel.Name = "clientsLabel";
			clientsLabel.Text = "Клиенты:";
			// 
			// clientsPanel
			// 
			clientsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			clientsPanel.Location = new System.Drawing.Point(12, 100);
			clientsPanel.Name = "clientsPanel";
			clientsPanel.Size = new System.Drawing.Size(456, 200);
			clientsPanel.TabIndex = 3;
			// 
			// tokenLabel
			// 
			tokenLabel.AutoSize = true;
			tokenLabel.Location = new System.Drawing.Point(12, 314);
			tokenLabel.Name = "tokenLabel";
			tokenLabel.Text = "Токен:";
			// 
			// tokenTextBox
			// 
			tokenTextBox.Location = new System.Drawing.Point(56, 311);
			tokenTextBox.Name = "tokenTextBox";
			tokenTextBox.Size = new System.Drawing.Size(230, 20);
			tokenTextBox.TabIndex = 4;
			// 
			// addButton
			// 
			addButton.Location = new System.Drawing.Point(292, 310);
			addButton.Name = "addButton";
			addButton.Size = new System.Drawing.Size(75, 23);
			addButton.TabIndex = 5;
			addButton.Text = "Добавить";
			addButton.UseVisualStyleBackColor = true;
			addButton.Click += OnAddClient;
			// 
			// tokenLinkButton
			// 
			tokenLinkButton.Location = new System.Drawing.Point(373, 310);
			tokenLinkButton.Name = "tokenLinkButton";
			tokenLinkButton.Size = new System.Drawing.Size(95, 23);
			tokenLinkButton.TabIndex = 6;
			tokenLinkButton.Text = "Получить токен";
			tokenLinkButton.UseVisualStyleBackColor = true;
			tokenLinkButton.Click += OnTokenLink;
			// 
			// startButton
			// 
			startButton.Location = new System.Drawing.Point(12, 365);
			startButton.Name = "startButton";
			startButton.Size = new System.Drawing.Size(150, 23);
			startButton.TabIndex = 7;
			startButton.Text = "Сохранить и запустить";
			startButton.UseVisualStyleBackColor = true;
			startButton.Click += OnSaveAndStart;
			// 
			// okButton
			// 
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new System.Drawing.Point(312, 365);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 8;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(393, 365);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 9;
			cancelButton.Text = "Отмена";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// ConfigForm
			// 
			CancelButton = cancelButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(480, 400);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			Controls.Add(startButton);
			Controls.Add(tokenLinkButton);
			Controls.Add(addButton);
			Controls.Add(tokenTextBox);
			Controls.Add(tokenLabel);
			Controls.Add(clientsPanel);
			Controls.Add(clientsLabel);
			Controls.Add(autostartCheckBox);
			Controls.Add(intervalUpDown);
			Controls.Add(intervalLabel);
			Controls.Add(urlTextBox);
			Controls.Add(urlLabel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ConfigForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "Настройка службы АП ЭДО";
			Load += OnLoad;
			((System.ComponentModel.ISupportInitialize)intervalUpDown).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.TextBox urlTextBox;
		private System.Windows.Forms.Label intervalLabel;
		private System.Windows.Forms.NumericUpDown intervalUpDown;
		private System.Windows.Forms.CheckBox autostartCheckBox;
		private System.Windows.Forms.Label clientsLabel;
		private System.Windows.Forms.FlowLayoutPanel clientsPanel;
		private System.Windows.Forms.Label tokenLabel;
		private System.Windows.Forms.TextBox tokenTextBox;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button tokenLinkButton;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
	}
}
