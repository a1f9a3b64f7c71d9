using GardaNex;
using GardaNex.Contracts;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torvevio.Printing.Core.Protocol;

namespace TorvevioPrintManager
{
    /// <summary>
    /// Main window: takes the print requests of the point of sale on a local listener and shows
    /// every log line of the print handler.
    /// </summary>
    public partial class Form1 : Form, ILogger
    {
        /// <summary>
        /// Port of the listener on localhost that takes the print requests.
        /// </summary>
        public const int ListenerPort = 8085;
        private readonly MessagesHandler messagesHandler;
        private readonly HttpListener listener = new HttpListener();

        public Form1()
        {
            InitializeComponent();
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

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            listener.Close();
        }
    }
}
