/*
 * Stands in for the Extended WPF Toolkit's DateTimeUpDown (Xceed.Wpf.Toolkit), which is not served
 * by NuGet: a text box that shows Value in FormatString, takes back a time typed in that format
 * when it loses focus, and raises ValueChanged when Value changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat { Custom }

    /// <summary>
    /// There are no spin buttons or arrow-key steps here, unlike the toolkit's control.
    /// </summary>
    public class DateTimeUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimeUpDown), new PropertyMetadata(null, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// This stub stores Format but never reads it, and always formats with FormatString. In the
        /// toolkit, FormatString applies only when Format is Custom.
        /// </summary>
        public DateTimeFormat Format { get; set; }
        public string FormatString { get; set; }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimeUpDown)sender;
            picker.Text = picker.Value.HasValue ? picker.Value.Value.ToString(picker.FormatString, CultureInfo.CurrentCulture) : string.Empty;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            DateTime typed;
            if (DateTime.TryParseExact(Text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out typed))
                Value = typed;
        }
    }
}
