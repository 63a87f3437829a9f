/*
 * Dialog view model that shows the address of a given Server and copies it to the clipboard on
 * command.
 */
using System.Windows;
using System.Windows.Input;
using Feeder.Commands;
using Feeder.Models.Server;

namespace Feeder.ViewModels
{
    internal class ServerViewModel : DialogViewModelBase
    {
        private Server server { get; set; }

        public ServerViewModel(Server server)
        {
            this.server = server;

            CopyToClipboardCommand = new DelegateCommand(parameter => Clipboard.SetText(ServerAddress));
        }

        public ICommand CopyToClipboardCommand { get; private set; }

        public override string Title
        {
            get { return "Server"; }
        }

        /// <summary>
        /// Read from the server on each get, so it reflects the port chosen at Start; no change
        /// notification is raised.
        /// </summary>
        public string ServerAddress { get { return server.Address; } }
    }
}
