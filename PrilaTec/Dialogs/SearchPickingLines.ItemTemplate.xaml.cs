/*
 * Builds, in code, the card shown for each picking line in this dialog's list.
 * CreatePickingLineView wraps a rounded, shadowed Frame in a padded StackLayout and fills it with
 * a two-column grid: document and origin masks with their dates on top, the product name in the
 * middle, and last picking time and quantity at the bottom. Colours and styles come through
 * GetResource, and every label binds to paths under Value on the item's binding context. Tapping
 * the grid hands the item to a command found on cvDados's binding context.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
	public partial class SearchPickingLines : Frame
	{
		/// <summary>
		/// Looks in this Frame's own Resources first, so a local key overrides the application-wide
		/// one; a key found in neither makes the application indexer throw.
		/// </summary>
		private object GetResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// Returns a Micro, centred label whose Text binds to path on the item; bold only adds the
		/// Bold attribute.
		/// </summary>
		private static Label CreateMicroLabel(string path, bool bold, string stringFormat = null)
		{
			var label = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Center
			};
			if (bold)
				label.FontAttributes = FontAttributes.Bold;

			var binding = new Binding(path);
			if (stringFormat != null)
			{
				binding.StringFormat = stringFormat;
				// The empty fallback is set only with a format, so an unresolvable date path shows
				// nothing instead of a bare format.
				binding.FallbackValue = "";
			}
			label.SetBinding(Label.TextProperty, binding);
			return label;
		}

		/// <summary>
		/// Icon glyph span drawn in LightGrey with the FontAwesomeSpan style, sized to match the
		/// value span beside it.
		/// </summary>
		private Span CreateIconSpan(string icon)
		{
			var span = new Span
			{
				Text = icon,
				TextColor = (Color)GetResource("LightGrey"),
				Style = (Style)GetResource("FontAwesomeSpan")
			};
			span.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
			return span;
		}

		private Span CreateValueSpan(Binding binding)
		{
			var span = new Span();
			span.SetBinding(Span.TextProperty, binding);
			span.TextColor = (Color)GetResource("LightGrey");
			span.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
			return span;
		}

		private View CreatePickingLineView()
		{
			var container = new StackLayout { Padding = new Thickness(5, 3) };

			var card = new Frame
			{
				HasShadow = true,
				CornerRadius = 10,
				Padding = new Thickness(5),
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Gives the card the AccentLight background while the item's Selected matches "True",
			// and drops it when it stops matching.
			var selectedTrigger = new DataTrigger(typeof(Frame))
			{
				Binding = new Binding("Selected"),
				Value = "True"
			};
			selectedTrigger.Setters.Add(new Setter
			{
				Property = VisualElement.BackgroundColorProperty,
				Value = GetResource("AccentLight")
			});
			card.Triggers.Add(selectedTrigger);

			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				Padding = new Thickness(5)
			};

			var tap = new TapGestureRecognizer();
			// Binding to cvDados takes the command from that element's context rather than from
			// the item, and "." passes the whole item as the parameter.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedItemCommand", source: cvDados));
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			grid.GestureRecognizers.Add(tap);

			var documentStack = new StackLayout
			{
				Spacing = 0,
				HorizontalOptions = LayoutOptions.Start
			};
			Grid.SetRow(documentStack, 0);
			Grid.SetColumn(documentStack, 0);
			documentStack.Children.Add(CreateMicroLabel("Value.Document.Mask", true));
			documentStack.Children.Add(CreateMicroLabel("Value.Document.Date", false, "({0:dd-MM-yyyy})"));
			grid.Children.Add(documentStack);

			var originStack = new StackLayout
			{
				Spacing = 0,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetRow(originStack, 0);
			Grid.SetColumn(originStack, 1);
			originStack.Children.Add(CreateMicroLabel("Value.Origin.Mask", true));
			originStack.Children.Add(CreateMicroLabel("Value.Origin.Date", false, "({0:dd-MM-yyyy})"));
			grid.Children.Add(originStack);

			var productLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalTextAlignment = TextAlignment.Center
			};
			productLabel.SetBinding(Label.TextProperty, new Binding("Value.Product.Name"));
			Grid.SetRow(productLabel, 1);
			Grid.SetColumnSpan(productLabel, 3);
			grid.Children.Add(productLabel);

			var lastPickingLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
			};
			Grid.SetRow(lastPickingLabel, 2);
			Grid.SetColumn(lastPickingLabel, 0);
			var lastPickingText = new FormattedString();
			// The trailing space in the icon text separates the glyph from the value that follows.
			lastPickingText.Spans.Add(CreateIconSpan("\uF133 "));
			// A null LastPicking shows "Nunca"; otherwise the format gives day-month-year then
			// 24-hour time.
			lastPickingText.Spans.Add(CreateValueSpan(new Binding("Value.LastPicking")
			{
				StringFormat = "{0:dd-MM-yyyy HH:mm}",
				TargetNullValue = "Nunca"
			}));
			lastPickingLabel.FormattedText = lastPickingText;
			grid.Children.Add(lastPickingLabel);

			var quantityLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetRow(quantityLabel, 2);
			Grid.SetColumn(quantityLabel, 1);
			var quantityText = new FormattedString();
			quantityText.Spans.Add(CreateIconSpan("\uF1B3 "));
			// n3 forces three decimals with group separators, so 1234.5 shows as "1,234.500" under
			// an English culture.
			quantityText.Spans.Add(CreateValueSpan(new Binding("Value.Quantity") { StringFormat = "{0:n3}" }));
			quantityLabel.FormattedText = quantityText;
			grid.Children.Add(quantityLabel);

			card.Content = grid;
			container.Children.Add(card);
			// The outer padding of 5 by 3 keeps neighbouring cards apart in the list.
			return container;
		}
	}
}
