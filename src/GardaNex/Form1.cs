using GardaNex;
using GardaNex.Contracts;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torvevio.Printing.Core.Protocol;

namespace TorvevioPrintManager
{
    /// <summary>
    /// Main window: takes the print requests of the point of sale on a local listener, shows
    /// every log line of the print handler and holds the logo settings.
    /// </summary>
    public partial class Form1 : Form, ILogger
    {
        /// <summary>
        /// Port of the listener on localhost that takes the print requests.
        /// </summary>
        public const int ListenerPort = 8085;
        private readonly MessagesHandler messagesHandler;
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Image bytes chosen for the logo, stored in the settings on save.
        /// </summary>
        private byte[] logoImage;

        public Form1()
        {
            InitializeComponent();
            var logo = Program.Settings.Logo;
            logoImage = logo.Image;
            picLogo.Image = logoImage.GetImage();
            numLogoWidth.Value = logo.Width;
            numLogoHeight.Value = logo.Height;
            // The items follow StringAlignment: Near, Center, Far.
            cmbLogoAlignment.SelectedIndex = (int)logo.Alignment;
            messagesHandler = new MessagesHandler(this);
            listener.Prefixes.Add($"http://localhost:{ListenerPort}/");
            listener.Start();
            Task.Run(() => Listen());
        }

        /// <summary>
        /// Safe from any thread: lines from other threads are handed to the window's thread.
        /// </summary>
        public void Log(string message)
        {
            if (txtLog.InvokeRequired)
            {
                txtLog.BeginInvoke(new Action<string>(Log), message);
                return;
            }
            txtLog.AppendText(message + Environment.NewLine);
        }

        /// <summary>
        /// Runs until the window closes the listener; each POST body is a MessageWraper.
        /// </summary>
        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var response = context.Response;
                // Lets a point-of-sale page in a browser post here.
                response.AddHeader("Access-Control-Allow-Origin", "*");
                response.AddHeader("Access-Control-Allow-Headers", "Content-Type");
                if (context.Request.HttpMethod == "POST")
                {
                    try
                    {
                        using (var reader = new StreamReader(context.Request.InputStream))
                        {
                            messagesHandler.ProsessMessages(JsonConvert.DeserializeObject<MessageWraper>(reader.ReadToEnd()));
                        }
                    }
                    catch (JsonException ex)
                    {
                        Log("Petición rechazada: " + ex.Message);
                        response.StatusCode = 400;
                    }
                }
                response.Close();
            }
        }

        /// <summary>
        /// Takes the image file as the new logo, at its own size until the user changes it.
        /// </summary>
        internal void SelectLogo(string fileName)
        {
            var image = Image.FromFile(fileName);
            logoImage = image.GetBytes();
            picLogo.Image = image;
            numLogoWidth.Value = image.Width;
            numLogoHeight.Value = image.Height;
        }

        private void btnSelectLogo_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog() { Filter = "Imágenes|*.png;*.jpg;*.jpeg;*.bmp;*.gif" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SelectLogo(dialog.FileName);
            }
        }

        private void btnSaveLogo_Click(object sender, EventArgs e)
        {
            var logo = Program.Settings.Logo;
            logo.Image = logoImage;
            logo.Width = (int)numLogoWidth.Value;
            logo.Height = (int)numLogoHeight.Value;
            logo.Alignment = (StringAlignment)cmbLogoAlignment.SelectedIndex;
            Program.SaveSettings();
            Log("Configuración del logo guardada.");
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            listener.Close();
        }
    }
}
