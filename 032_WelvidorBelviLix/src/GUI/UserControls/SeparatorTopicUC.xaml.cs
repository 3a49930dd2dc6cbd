/*
 * Shows a topic heading by copying each new value of the Topic string property into the TextTopic
 * text block through a change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class SeparatorTopicUC : UserControl
  {
    public static readonly DependencyProperty TopicProperty = DependencyProperty.Register("Topic",
      typeof(string), typeof(SeparatorTopicUC), new PropertyMetadata(string.Empty,
        OnTopicChanged));

    public SeparatorTopicUC()
    {
      InitializeComponent();
    }

    public string Topic
    {
      get { return (string)GetValue(TopicProperty); }
      set { SetValue(TopicProperty, value); }
    }

    private static void OnTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as SeparatorTopicUC;
      // A null Topic shows as empty text. The default empty string never fires this callback.
      control.TextTopic.Text = e.NewValue as string ?? string.Empty;
    }
  }
}
