// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls.RadPropertyGrid), as a plain WPF control.
// It shows each public property of Item under its Display name, grouped by GroupName and ordered by
// Order, with a ComboBox of the standard values of the property's TypeConverter, and writes the
// choice back to Item.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Every property gets a ComboBox here, whatever its type, and the grid is rebuilt only when
    /// Item is replaced; Telerik's RadPropertyGrid instead picks an editor by the property's type,
    /// such as a TextBox for text or a CheckBox for a bool.
    /// </summary>
    public class RadPropertyGrid : ContentControl
    {
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof(object), typeof(RadPropertyGrid), new PropertyMetadata(null, (d, e) => ((RadPropertyGrid)d).Zbuduj()));

        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        private void Zbuduj()
        {
            StackPanel panel = new StackPanel();
            object item = Item;
            if (item != null)
            {
                var pola = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.CanWrite)
                    .Select(p => new { Wlasciwosc = p, Opis = p.GetCustomAttribute<DisplayAttribute>() })
                    .Select(x => new
                    {
                        x.Wlasciwosc,
                        Nazwa = x.Opis?.GetName() ?? x.Wlasciwosc.Name,
                        Grupa = x.Opis?.GetGroupName() ?? "",
                        Kolejnosc = x.Opis?.GetOrder() ?? int.MaxValue
                    });
                // A group stands where its first field stands.
                foreach (var grupa in pola.GroupBy(x => x.Grupa).OrderBy(g => g.Min(x => x.Kolejnosc)))
                {
                    StackPanel pozycje = new StackPanel();
                    foreach (var pole in grupa.OrderBy(x => x.Kolejnosc))
                        pozycje.Children.Add(Wiersz(item, pole.Wlasciwosc, pole.Nazwa));
                    panel.Children.Add(new Expander { Header = grupa.Key, IsExpanded = true, Content = pozycje });
                }
            }
            Content = new ScrollViewer { Content = panel };
        }

        private static UIElement Wiersz(object item, PropertyInfo wlasciwosc, string nazwa)
        {
            PropertyDescriptor deskryptor = TypeDescriptor.GetProperties(item)[wlasciwosc.Name];
            TypeConverter konwerter = deskryptor.Converter;
            ComboBox lista = new ComboBox { MinWidth = 200 };
            if (konwerter.GetStandardValuesSupported())
            {
                lista.ItemsSource = konwerter.GetStandardValues();
                lista.IsEditable = !konwerter.GetStandardValuesExclusive();
            }
            else
                lista.IsEditable = true;
            lista.SelectedItem = wlasciwosc.GetValue(item);
            if (lista.IsEditable)
                lista.Text = System.Convert.ToString(wlasciwosc.GetValue(item));
            lista.SelectionChanged += (s, e) => wlasciwosc.SetValue(item, konwerter.ConvertFrom(lista.SelectedItem ?? ""));
            if (lista.IsEditable)
                lista.LostFocus += (s, e) => wlasciwosc.SetValue(item, konwerter.ConvertFrom(lista.Text));

            Grid wiersz = new Grid();
            wiersz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(220) });
            wiersz.ColumnDefinitions.Add(new ColumnDefinition());
            TextBlock etykieta = new TextBlock { Text = nazwa, VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(lista, 1);
            wiersz.Children.Add(etykieta);
            wiersz.Children.Add(lista);
            return wiersz;
        }
    }
}
