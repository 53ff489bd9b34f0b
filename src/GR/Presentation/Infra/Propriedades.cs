using System.ComponentModel;

namespace GR.Presentation.Infra
{
    /// <summary>
    /// Event arguments for the property names that LookupItem notifies.
    /// </summary>
    public static class Propriedades
    {
        public static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
        public static readonly PropertyChangedEventArgs Text = new PropertyChangedEventArgs("Text");
        public static readonly PropertyChangedEventArgs Data = new PropertyChangedEventArgs("Data");
    }
}
