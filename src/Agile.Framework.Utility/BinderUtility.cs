/*
 * Copies values between an entity and the Web Forms controls of a page, in both directions. It
 * matches each control's ID to a public instance property name of the entity type. BindToControls
 * walks the control tree depth-first, turns each property value into text and sets that text on
 * the control according to its kind. BindToEntity walks the tree the same way, reads text from
 * each control, converts it with the Type.Parse extension from ConverterUtility and assigns it to
 * the property. Multi-select lists exchange their selected item values as one separator-joined
 * string, so both directions should use the same separator.
 */
using Agile.Framework.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Agile.Framework.Utility
{
    public static class BinderUtility
    {
        #region Static Methods

        /// <summary>
        /// Recursive worker for the public BindToControls. Every control in the collection is
        /// visited, then its children, so controls nested in panels or naming containers are
        /// reached too. Properties are looked up on the compile-time type E, not on the runtime
        /// type of the entity.
        /// </summary>
        private static void BindToControls<E, K>(E entity, ControlCollection controls, string[] separator)
            where E : IEntity<K>
        {
            if (controls != null)
            {
                Type type = typeof(E);

                foreach (Control control in controls)
                {
                    // Text stays empty when the entity is null, the control has no ID, or no
                    // property matches. The type switch below still runs, so such controls are
                    // reset: text boxes, labels and hidden fields are cleared, check boxes are
                    // unchecked, list selections are dropped and calendars are set to the current
                    // time.
                    string text = "";

                    if (entity != null && !string.IsNullOrEmpty(control.ID))
                    {
                        var property = type.GetProperty(control.ID, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty);

                        if (property != null)
                        {
                            var value = property.GetValue(entity, null);

                            if (value != null)
                            {
                                // A property holding an IEntity<K> of the same K is shown by its
                                // Id, so a list of related records can select it by key. For
                                // example, a related entity whose Id is 5 yields the text "5".
                                if (value is IEntity<K>)
                                {
                                    value = (value as IEntity<K>).Id;
                                }
                                text = value.ToString();
                            }
                        }
                    }

                    if (control is Calendar)
                    {
                        DateTime value = DateTime.Now;
                        // DateTime.TryParse sets its out value to DateTime.MinValue on failure, so
                        // the value is put back to now. Empty or unparsable text therefore selects
                        // the current date and time.
                        if (!DateTime.TryParse(text, out value))
                        {
                            value = DateTime.Now;
                        }

                        var c = (Calendar)control;
                        c.SelectedDate = value;
                    }
                    else if (control is CheckBox)
                    {
                        bool value = false;
                        // bool.TryParse accepts "True" or "False" in any letter case; anything
                        // else, including empty text, leaves the box unchecked.
                        bool.TryParse(text, out value);

                        var c = (CheckBox)control;
                        c.Checked = value;
                    }
                    else if (control is CheckBoxList)
                    {
                        // Splits the joined selection, for example "1,3" with separator {","}
                        // gives {"1","3"}. Each item is then selected exactly when its Value is in
                        // that set. Empty entries are dropped, so a trailing separator adds
                        // nothing.
                        var items = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        var c = (CheckBoxList)control;

                        foreach (ListItem item in c.Items)
                        {
                            item.Selected = items.Contains(item.Value);
                        }
                    }
                    else if (control is DropDownList)
                    {
                        var c = (DropDownList)control;

                        // Only a value present in Items is selected; otherwise, including empty
                        // text, the current selection is left as it is.
                        if (c.Items.FindByValue(text) != null)
                        {
                            c.SelectedValue = text;
                        }
                    }
                    else if (control is HiddenField)
                    {
                        var c = (HiddenField)control;

                        c.Value = text;
                    }
                    else if (control is Label)
                    {
                        var c = (Label)control;

                        c.Text = text;
                    }
                    else if (control is ListBox)
                    {
                        // Same selection rule as the check box list above.
                        var items = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        var c = (ListBox)control;

                        foreach (ListItem item in c.Items)
                        {
                            item.Selected = items.Contains(item.Value);
                        }
                    }
                    else if (control is RadioButton)
                    {
                        bool value = false;
                        bool.TryParse(text, out value);

                        var c = (RadioButton)control;
                        c.Checked = value;
                    }
                    else if (control is RadioButtonList)
                    {
                        var c = (RadioButtonList)control;

                        // As with the drop-down list, an unknown value keeps the current
                        // selection.
                        if (c.Items.FindByValue(text) != null)
                        {
                            c.SelectedValue = text;
                        }
                    }
                    else if (control is TextBox)
                    {
                        var c = (TextBox)control;
                        c.Text = text;
                    }

                    // Children are visited after the control itself whether or not it matched a
                    // property. An ID found at several depths is therefore set on each of those
                    // controls.
                    if (control.HasControls())
                    {
                        BindToControls<E, K>(entity, control.Controls, separator);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a page from an entity, starting at page.Controls. K cannot be inferred from the
        /// arguments, so both type arguments are written at the call, e.g.
        /// page.BindToControls&lt;Order, int&gt;(order). With a null separator, String.Split splits
        /// on white space, so multi-select values must then be space-separated.
        /// </summary>
        public static void BindToControls<E, K>(this Page page, E entity, string[] separator = null)
            where E : IEntity<K>
        {
            BindToControls<E, K>(entity, page.Controls, separator);
        }

        /// <summary>
        /// Recursive worker for BindToEntity; it does nothing when the entity is null. Only
        /// controls whose ID names a public instance property of E are read. The walk still
        /// descends into the children of every control.
        /// </summary>
        private static void BindToEntity<E, K>(ControlCollection controls, E entity, string separator)
            where E : IEntity<K>
        {
            if (controls != null && entity != null)
            {
                Type type = typeof(E);

                foreach (Control control in controls)
                {
                    if (!string.IsNullOrEmpty(control.ID))
                    {
                        var property = type.GetProperty(control.ID, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty);

                        if (property != null)
                        {
                            // Text stays null for a control of any other kind. A string property
                            // then keeps its value because Parse returns null. A numeric or bool
                            // property is set to its default, e.g. 0, because TryParse fails on
                            // null.
                            string text = null;

                            if (control is Calendar)
                            {
                                var c = (Calendar)control;
                                // DateTime.TryParse in Parse reads this fixed pattern back when
                                // the property is a DateTime; a string property receives this text
                                // itself.
                                text = c.SelectedDate.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else if (control is CheckBox)
                            {
                                var c = (CheckBox)control;
                                text = c.Checked.ToString();
                            }
                            else if (control is CheckBoxList)
                            {
                                StringBuilder value = new StringBuilder();

                                var c = (CheckBoxList)control;

                                foreach (ListItem item in c.Items)
                                {
                                    if (item.Selected)
                                    {
                                        // Each selected value is followed by the separator, e.g.
                                        // selected "1" and "3" with "," build "1,3,".
                                        value.AppendFormat("{0}{1}", item.Value, separator);
                                    }
                                }

                                int length = value.Length;

                                // The trailing separator is cut, turning "1,3," into "1,3". With
                                // nothing selected the text stays empty.
                                if (length > 0)
                                {
                                    int separatorLength = separator.Length;

                                    value.Remove(length - separatorLength, separatorLength);
                                }

                                text = value.ToString();
                            }
                            else if (control is DropDownList)
                            {
                                var c = (DropDownList)control;
                                text = c.SelectedValue;
                            }
                            else if (control is HiddenField)
                            {
                                var c = (HiddenField)control;
                                text = c.Value;
                            }
                            else if (control is Label)
                            {
                                var c = (Label)control;
                                text = c.Text;
                            }
                            else if (control is ListBox)
                            {
                                // Joined the same way as the check box list above.
                                StringBuilder value = new StringBuilder();

                                var c = (ListBox)control;

                                foreach (ListItem item in c.Items)
                                {
                                    if (item.Selected)
                                    {
                                        value.AppendFormat("{0}{1}", item.Value, separator);
                                    }
                                }

                                int length = value.Length;

                                if (length > 0)
                                {
                                    int separatorLength = separator.Length;

                                    value.Remove(length - separatorLength, separatorLength);
                                }

                                text = value.ToString();
                            }
                            else if (control is RadioButton)
                            {
                                var c = (RadioButton)control;
                                text = c.Checked.ToString();
                            }
                            else if (control is RadioButtonList)
                            {
                                var c = (RadioButtonList)control;
                                text = c.SelectedValue;
                            }
                            else if (control is TextBox)
                            {
                                var c = (TextBox)control;
                                text = c.Text;
                            }

                            // Converts the text by the property type's name. Failed parses give
                            // the type's default, so "abc" for an Int32 property sets 0. A type
                            // Parse does not list, such as an enum or a Guid, yields null, and the
                            // property is left untouched.
                            object parsedValue = property.PropertyType.Parse(text);

                            if (parsedValue != null)
                            {
                                property.SetValue(entity, parsedValue, null);
                            }
                        }
                    }

                    // Children are visited after their parent. When several controls share a
                    // property name, the one visited last in this order is assigned last and wins.
                    if (control.HasControls())
                    {
                        BindToEntity<E, K>(control.Controls, entity, separator);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a page back into an existing entity; both type arguments are written at the call.
        /// The separator is used only when a check box list or list box matches a property.
        /// </summary>
        public static void BindToEntity<E, K>(this Page page, E entity, string separator)
            where E : IEntity<K>
        {
            BindToEntity<E, K>(page.Controls, entity, separator);
        }

        #endregion
    }
}
