/*
 * Accepts batches of print messages, queues them, and prints them one at a time on a background
 * loop that the constructor starts. ProsessMessages adds each item of a batch to a shared queue
 * under a one-slot semaphore, except that a drawer message (model 5) for a printer with nothing
 * queued is handled at once. The loop dequeues under the same semaphore, stores the item in the
 * message field and calls PrintDocument.Print, whose PrintPage handler reads that field to choose
 * a ticket layout. Because the semaphore is held while a job prints, a new batch waits until the
 * current job is done.
 */
using Torvevio.Printing.Core;
using Torvevio.Printing.Core.Protocol;
using GardaNex.Contracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GardaNex
{
    public class MessagesHandler
    {
        private readonly PrintDocument printDocument;
        private readonly ILogger logger;
        /// <summary>
        /// FIFO of pending messages, written by ProsessMessages and drained by ProcessQueue, each
        /// under the semaphore.
        /// </summary>
        private readonly Queue<Message> MessagesQueue;
        /// <summary>
        /// A single-slot semaphore used as a lock around every queue change and around each printed
        /// job.
        /// </summary>
        private SemaphoreSlim semaphore;
        private Task processQueueTask;

        /// <summary>
        /// Set to true when the loop finds a non-empty queue, then reset from the remaining count
        /// once it has drained the queue.
        /// </summary>
        public bool MessageQueueOnProssess { get; private set; }

        /// <summary>
        /// The message being printed. pd_PrintPage has no other way to reach it, so it must be
        /// assigned before printDocument.Print is called.
        /// </summary>
        private Message message;

        public MessagesHandler(ILogger logger)
        {
            this.logger = logger;
            this.semaphore = new SemaphoreSlim(1);
            MessagesQueue = new Queue<Message>();
            printDocument = new PrintDocument();
            printDocument.PrintPage += pd_PrintPage;
            // Because the loop starts here, queued messages are picked up within about half a
            // second with no further call.
            processQueueTask = this.ProcessQueue();
        }

        /// <summary>
        /// Returns at once, because items are queued on a worker task, so they may not be in the
        /// queue yet on return. Errors, including a null message array, are only logged.
        /// </summary>
        public void ProsessMessages(MessageWraper message)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    semaphore.Wait();

                    foreach (var item in message.message)
                    {
                        // A drawer opening skips the queue when nothing is queued for its printer;
                        // otherwise it waits behind that printer's jobs.
                        if (item.model == 5 && !MessagesQueue.Any(m => m.printer == item.printer))
                        {
                            this.logger.Log("Mensaje de abrir cajón recibido.");
                            // With an unknown printer name, the drawer call is skipped after the
                            // log line above.
                            if (PrinterExists(item.printer))
                            {
                                this.logger.Log($"Abriendo el cajón de la impresora {item.printer} puerto: {item.cashierData.port} pulso: {item.cashierData.pulse} ..");
                                // Port and pulse are narrowed to byte, so only values from 0 to
                                // 255 reach the call unchanged.
                                item.printer.OpenChashier((byte)item.cashierData.port, (byte)item.cashierData.pulse);
                            }
                        }
                        else
                        {
                            this.logger.Log("Poniendo mensaje en la cola de impresión.");
                            // Nothing removes duplicates: every item is queued in batch order,
                            // even if the same message is sent again.
                            MessagesQueue.Enqueue(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.logger.Log(ex.Message);
                }

                finally
                {
                    semaphore.Release();
                }
            });
        }


        /// <summary>
        /// Runs forever on a worker task, polling every 500 ms. An exception from one message ends
        /// the current drain; the remaining items are picked up on the next poll, and the flag
        /// stays true until then.
        /// </summary>
        private Task ProcessQueue()
        {
            return Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        if (MessagesQueue.Count > 0)
                        {
                            MessageQueueOnProssess = true;
                            this.logger.Log("Procesando cola de impresión");

                            // The count is checked again on each pass, so items added while
                            // printing are handled in the same run.
                            while (MessagesQueue.Count > 0)
                            {
                                // The lock is taken for each item, so ProsessMessages can enqueue
                                // between jobs.
                                semaphore.Wait();
                                try
                                {
                                    this.message = MessagesQueue.Dequeue();

                                    ProcessMessage(this.message);
                                }
                                finally
                                {
                                    semaphore.Release();
                                }
                            }

                            this.logger.Log("Cola de impresión procesada.");
                            this.logger.Log("En espera de nuevos trabajos de impresión..");
                            // Items that arrive after the last check keep the flag true until the
                            // next pass.
                            MessageQueueOnProssess = MessagesQueue.Count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.logger.Log(ex.Message);
                    }
                    Task.Delay(500).Wait();
                }

            });
        }

        /// <summary>
        /// A model 5 message calls the drawer for a known printer. Every other model is printed
        /// printer_qty times.
        /// </summary>
        private void ProcessMessage(Message message)
        {
            if (message.model == 5)//abrir cajon
            {
                if (PrinterExists(message.printer))
                {
                    this.logger.Log($"Abriendo el cajón de la impresora {message.printer} puerto: {message.cashierData.port} pulso: {message.cashierData.pulse} ..");
                    message.printer.OpenChashier((byte)message.cashierData.port, (byte)message.cashierData.pulse);
                }
            }
            else
            {
                this.logger.Log("Trabajo de impresión recibido. Impresora: " + message.printer);
                if (PrinterExists(message.printer))
                {
                    printDocument.PrinterSettings.PrinterName = message.printer;
                }
                else
                {
                    // An unknown printer falls back to the system default printer, whereas drawer
                    // messages for an unknown printer are skipped.
                    printDocument.PrinterSettings.PrinterName = new PrinterSettings().PrinterName;
                }
                // Each Print call raises PrintPage once, because the handler never sets
                // HasMorePages. A printer_qty of 2 prints two copies, and 0 or less prints
                // nothing.
                for (int i = 0; i < message.printer_qty; i++)
                {
                    printDocument.Print();
                }
            }
        }

        /// <summary>
        /// Matches installed printer names ignoring case and surrounding whitespace, so " Epson TM
        /// " matches "EPSON TM". A null name returns false.
        /// </summary>
        private static bool PrinterExists(string printer)
        {
            if (printer == null) return false;

            return PrinterSettings.InstalledPrinters.Cast<string>().Any(name => printer.ToUpper().Trim() == name.ToUpper().Trim());
        }

        /// <summary>
        /// Picks a layout from model: 1 prints without a logo, 2 and 4 share PrintModel2, 3 uses
        /// PrintModel3, and 6 prints the cashier close. Models 1 to 4 read data, and 6 reads
        /// cashierCloseData.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                if (this.message != null)
                {
                    switch (this.message.model)
                    {
                        case 1:
                            this.logger.Log($"Ticket recibido. No serie:{this.message.data.serial} Fecha:{this.message.data.created_at}  imprimiendo..");
                            e.PrintModel1(this.message.data, this.message.printSettings, this.message.currency, this.message.printer_width);
                            break;
                        case 2:
                        case 4:
                            this.logger.Log($"Ticket recibido. No serie:{this.message.data.serial} Fecha:{this.message.data.created_at}  imprimiendo..");

                            e.PrintModel2(this.message.data, this.message.printSettings, this.message.currency, this.message.printer_width, GetLogo());
                            break;
                        case 3:
                            this.logger.Log($"Ticket recibido. No serie:{this.message.data.serial} Fecha:{this.message.data.created_at}  imprimiendo..");

                            e.PrintModel3(this.message.data, this.message.printSettings, this.message.currency, this.message.printer_width, GetLogo());
                            break;
                        case 6:
                            this.logger.Log($"Cierre de caja recibido. No serie:{this.message.cashierCloseData.serial} Fecha:{this.message.cashierCloseData.created_at}  imprimiendo..");

                            e.CashierCloseData(this.message.cashierCloseData, this.message.currency, this.message.printer_width, this.message.printSettings, GetLogo());
                            break;
                        // Any other model draws nothing but still logs success, so it still
                        // produces a page with nothing on it.
                        default: break;
                    }
                    this.logger.Log("Pagina de Ticket Creada satisfactoriamente. modelo: " + this.message.model);
                }
            }
            catch (Exception ex)
            {
                // Errors go to both the console and the logger, and the page ends with whatever
                // was drawn before the failure.
                Console.WriteLine(ex.Message);
                this.logger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Returns null when no logo image is stored. Otherwise it decodes the stored bytes and
        /// resizes them to the configured width and height. This runs on every page that uses a
        /// logo.
        /// </summary>
        private static Logo GetLogo()
        {
            Logo logo = null;
            if (Program.Settings.Logo.Image != null)
            {
                logo = new Logo()
                {
                    Height = Program.Settings.Logo.Height,
                    Width = Program.Settings.Logo.Width,
                    Alignment = Program.Settings.Logo.Alignment,
                };
                // The decoded image is disposed after Resize has drawn it into a new Bitmap, which
                // the Logo keeps.
                using (var image = Program.Settings.Logo.Image.GetImage())
                    logo.Image = image.Resize((int)logo.Width, (int)logo.Height);
            }

            return logo;
        }


    }
}
