/*
 * Builds the company form at runtime from the model's public properties, leaving out those marked
 * with the ignore attribute, and binds each row two-way to the model. Every property change
 * recomputes whether the user may proceed. Saving collects all form values plus the processor ID,
 * writes them to an XML file and to registry values, then switches to the path selection view.
 * Cancel shuts the application down.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Gallebex.Installer.Api;

namespace Gallebex.Installer.Stages.CompanyForm
{
    /// <summary>
    /// Interaction logic for CompanyFormView.xaml
    /// </summary>
    public partial class CompanyFormView : UserControl
    {
        public CompanyFormModel Model { get; set; }

        public CompanyFormView()
        {
            // The model and its handler are set up before InitializeComponent, so XAML bindings
            // through DataContext find Model at once.
            Model = new CompanyFormModel();
            Model.PropertyChanged += Model_PropertyChanged;
            DataContext = this;
            InitializeComponent();
            // BuildForm needs grdForm, which exists only after InitializeComponent has run.
            BuildForm();
        }

        private void BuildForm()
        {
            int rowIndex = 0;
            // Rows follow the order GetProperties returns, which reflection does not guarantee to
            // be declaration order.
            var formProperties = Model.GetType().GetProperties().Where(x => !x.CustomAttributes.Any(a => a.AttributeType.Equals(typeof(FormIgnoreAttribute))));
            foreach (var info in formProperties)
            {
                //Form row
                grdForm.RowDefinitions.Add(new RowDefinition());

                //TextBox - caption
                TextBox label = new TextBox();
                // The caption key comes from the property name. For example, FullName is looked up
                // as "Installer.Form.FullName".
                label.Text = ("Installer.Form." + info.Name).Localized();
                label.TextWrapping = TextWrapping.Wrap;
                label.IsReadOnly = true;
                label.Focusable = false;
                label.BorderThickness = new Thickness(0);
                label.Margin = new Thickness(10);
                grdForm.Children.Add(label);

                //Binding
                Binding binding = new Binding(info.Name);
                binding.Mode = BindingMode.TwoWay;
                binding.Source = Model;
                // Updating on every change rather than on focus loss lets CanProceed react to each
                // keystroke.
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                Grid.SetColumn(label, 0);
                Grid.SetRow(label, rowIndex);

                // A string gets a text box across columns 1 and 2. A bool gets a check box in
                // column 2, and its label widens to two columns. An enum gets a combo box. Any
                // other type gets only a caption row.
                if (info.PropertyType.Equals(typeof(string)))
                {
                    //TextBox
                    TextBox textBox = new TextBox();
                    textBox.MinWidth = 300;
                    textBox.VerticalAlignment = VerticalAlignment.Center;
                    Grid.SetColumn(textBox, 1);
                    Grid.SetColumnSpan(textBox, 2);
                    Grid.SetRow(textBox, rowIndex);
                    BindingOperations.SetBinding(textBox, TextBox.TextProperty, binding);
                    grdForm.Children.Add(textBox);
                }
                else if (info.PropertyType.Equals(typeof(bool)))
                {
                    //CheckBox
                    CheckBox checkBox = new CheckBox();
                    checkBox.VerticalAlignment = VerticalAlignment.Center;
                    Grid.SetColumn(checkBox, 2);
                    Grid.SetRow(checkBox, rowIndex);
                    Grid.SetColumnSpan(label, 2);
                    BindingOperations.SetBinding(checkBox, CheckBox.IsCheckedProperty, binding);
                    grdForm.Children.Add(checkBox);
                }
                else if (info.PropertyType.IsEnum)
                {
                    //ComboBox
                    ComboBox comboBox = new ComboBox();
                    comboBox.VerticalAlignment = VerticalAlignment.Center;
                    CreateComboItems(comboBox.Items, info.Name);
                    comboBox.MinWidth = 300;
                    Grid.SetColumn(comboBox, 1);
                    Grid.SetColumnSpan(comboBox, 2);
                    Grid.SetRow(comboBox, rowIndex);
                    // The combo index is converted to the enum value at the same position. The
                    // localized list must therefore have its items in the same order as
                    // Enum.GetValues.
                    binding.Converter = new EnumIndexBasedConverter();
                    BindingOperations.SetBinding(comboBox, ComboBox.SelectedIndexProperty, binding);
                    grdForm.Children.Add(comboBox);
                }
                // The row index advances for every property, including those of unsupported types,
                // so each property keeps its own row.
                rowIndex++;
            }
        }

        /// <summary>
        /// Fills the combo box items with the localized values of the property
        /// </summary>
        /// <param name="itemCollection"></param>
        /// <param name="propName"></param>
        private void CreateComboItems(ItemCollection itemCollection, string propName)
        {
            string valuesKey = "Installer.Form.{0}.Values";
            itemCollection.Clear();
            // The value list is one localized string split on semicolons. For example, "A;B;C"
            // yields three items at indices 0 to 2.
            foreach (string value in string.Format(valuesKey, propName).Localized().Split(';'))
            {
                itemCollection.Add(value);
            }
        }

        /// <summary>
        /// Method to update whether the form can proceed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignoring changes to CanProceed keeps the handler from reacting to its own assignment
            // below.
            if (e.PropertyName.Equals("CanProceed"))
            {
                return;
            }
            // Proceeding requires a non-blank full name, phone number and company mail, and the
            // personal data processing box to be checked.
            if (!string.IsNullOrWhiteSpace(Model.FullName) && Model.PersonalDataProcessing && !string.IsNullOrWhiteSpace(Model.PhoneNumber) && !string.IsNullOrWhiteSpace(Model.CompanyMail))
            {
                Model.CanProceed = true;
            }
            else
            {
                Model.CanProceed = false;
            }
        }

        /// <summary>
        /// Method to cancel installation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelInstall_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Method to save items on from and confirm it to user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveForm_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> formValues = new Dictionary<string, string>();
            var formProperties = Model.GetType().GetProperties().Where(x => !x.CustomAttributes.Any(a => a.AttributeType.Equals(typeof(FormIgnoreAttribute))));
            foreach (var info in formProperties)
            {
                // Values are saved as ToString text: enums by name and bools as "True" or "False".
                // A null property value throws here.
                formValues.Add(info.Name, info.GetValue(Model).ToString());
            }
            // The CPUID key is added after the properties, so a form property also named CPUID
            // would make Add throw on the duplicate key.
            formValues.Add("CPUID", Helpers.InstallationHelper.GetCPUID());
            Helpers.XmlHelper.SaveForm(formValues);
            // These lookups need form properties named CompanyName, CompanyMail and FullName. If
            // any is missing or ignored, a KeyNotFoundException is thrown before the view changes.
            Registry.SetValue($"{Configuration.HKLM}\\{Configuration.AddinRegistryKey}", "CompanyName", formValues["CompanyName"]);
            Registry.SetValue($"{Configuration.HKLM}\\{Configuration.AddinRegistryKey}", "CompanyMail", formValues["CompanyMail"]);
            Registry.SetValue($"{Configuration.HKLM}\\{Configuration.AddinRegistryKey}", "DesignerFullName", formValues["FullName"]);
            ((App)Application.Current).SetView(new SelectPath.SelectPathView());
        }
    }
}
