using System.ComponentModel;
using System.Runtime.CompilerServices;
using PropertyChanged;

namespace Presentation.Infra
{
    /// <summary>
    /// Classe implementada para a notificação das propriedades da ventana
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class InformationNotify : INotifyPropertyChanged
    {
        /// <summary>
        /// Evento que será disparado ao alterar o valor da propriedade.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
