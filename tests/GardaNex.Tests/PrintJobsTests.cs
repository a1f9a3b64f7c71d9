using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using TorvevioPrintManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The main window as Program.Main runs it, on a thread of its own.
/// </summary>
public class MainWindow : IDisposable
{
    public Form1 Form;
    readonly Thread thread;

    public MainWindow()
    {
        var shown = new ManualResetEventSlim();
        thread = new Thread(() =>
        {
            Form = new Form1();
            Form.Shown += (s, e) => shown.Set();
            Application.Run(Form);
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        shown.Wait(30000);
    }

    public T OnWindow<T>(Func<T> read) => (T)Form.Invoke(read);

    public void Dispose()
    {
        Form.Invoke(new Action(Form.Close));
        thread.Join(10000);
    }
}

public class PrintJobsTests : IClassFixture<MainWindow>
{
    public const string Invoice = @"{'model':2,'printer':'TICKET','printer_qty':1,'data':{'table_name':'Mesa 4','serial':'F-7','is_invoice':true,'created_at':'2026-12-13T12:30:00',
        'headerData':{'company_name':'Casa Pepe','company_reason':'Pepe SL','company_dni':'B123','company_address':'Calle Mayor 1','company_phone':'911','client_name':'Juan','worker_name':'Ana'},
        'products':[{'name':'Paella','qty':2,'price':24.0,'unitary_price':12.0,'details':'poco hecha','aggregate':[{'name':'Alioli','qty':1}]}],
        'discount':{'type':'%','value':10,'total':2.4},'ivaData':{'impo':2.0,'Base':19.6,'iva':10},'total':21.6,'price_per_person':10.8,'command_guests':2,'ticket_text':'Vuelva pronto'}}";
    const string Ticket = @"{'model':1,'printer':'TICKET','printer_qty':1,'data':{'table_name':'Mesa 4','serial':'T-1','created_at':'2026-12-13T12:30:00',
        'headerData':{'worker_name':'Ana'},'products':[{'name':'Paella','qty':2,'price':24.0,'unitary_price':12.0}],'details':'Sin sal','total':24.0},
        'printSettings':{'show_header':true,'show_price_per_unit':true,'show_total_price':true,'header_font':{'name':'Arial','size':11,'style':'Bold'},'details_font':{'name':'Arial','size':9}}}";
    const string Close = @"{'model':6,'printer':'TICKET','printer_qty':1,'currency':1,'cashierCloseData':{'serial':'C-1','created_at':'2026-12-13T08:00:00','user':'Ana',
        'total_local':100,'total_general_local':150,'total_expenses_cash':8,'total_general_expenses':-15,'total_imp':16.5,'total_general':177,'ivaData':{'iva':10}}}";
    const string Drawer = "{'model':5,'printer':'TICKET','cashierData':{'port':1,'pulse':50}}";

    readonly MainWindow window;

    public PrintJobsTests(MainWindow window) => this.window = window;

    static string Batch(params string[] messages) => "{'message':[" + string.Join(",", messages) + "]}";

    static string With(string message, string changes)
    {
        var json = JObject.Parse(message);
        json.Merge(JObject.Parse(changes), new JsonMergeSettings { MergeNullValueHandling = MergeNullValueHandling.Merge });
        return json.ToString();
    }

    string Log() => window.OnWindow(() => window.Form.txtLog.Text);

    [Fact]
    public void Listener_RefusesWhatIsNotJson_AndAnswersThePreflight()
    {
        var error = Assert.Throws<WebException>(() => Printer.Post("not json"));
        Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)error.Response).StatusCode);
        Assert.Contains("Petición rechazada", Log());

        var preflight = WebRequest.CreateHttp($"http://localhost:{Form1.ListenerPort}/");
        preflight.Method = "OPTIONS";
        using (var response = (HttpWebResponse)preflight.GetResponse())
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("*", response.Headers["Access-Control-Allow-Origin"]);
        }
    }

    [Fact]
    public void LogWindow_ShowsTheHandlersLines_AndAnUnknownDrawerPrinterPrintsNothing()
    {
        var jobs = Printer.Jobs(0, () => Printer.Post(Batch(With(Drawer, "{'printer':'NOPE'}"))));
        Assert.Empty(jobs);
        Assert.Contains("Mensaje de abrir cajón recibido.", Log());
    }

    [Fact]
    public void Model1_PrintsTheOrderTicket_GroupedOrNot()
    {
        var grouped = With(Ticket, "{'data':{'serial':'T-2','products_groups':[{'group':'Entrantes','products':[{'name':'Croquetas','qty':3}]},{'group':'Vacío','products':[]},{'group':'Sin','products':null}]}}");
        var noSettings = With(Ticket, "{'data':{'serial':'T-3'},'printSettings':null}");
        var pages = Printer.Jobs(3, () => Printer.Post(Batch(Ticket, grouped, noSettings)));

        var ticket = Printer.Text(pages[0]);
        foreach (var line in new[] { "Mesa 4 - T-1", "Ana", "2 Paella", "12,00 24,00", "Total: 24,00 €", "Nota: Sin sal" })
            Assert.Contains(line, ticket);
        var groups = Printer.Text(pages[1]);
        Assert.Contains("Entrantes", groups);
        Assert.Contains("3 Croquetas", groups);
        Assert.DoesNotContain("Paella", groups);
        Assert.DoesNotContain("Vacío", groups);
        // Without settings the defaults are used and the total is hidden.
        var plain = Printer.Text(pages[2]);
        Assert.Contains("Mesa 4 - T-3", plain);
        Assert.DoesNotContain("Total:", plain);
    }

    [Fact]
    public void Models2And4_PrintTheInvoice()
    {
        var pages = Printer.Jobs(2, () => Printer.Post(Batch(Invoice, With(Invoice, "{'model':4,'data':{'is_invoice':false,'discount':null,'ivaData':null}}"))));

        var invoice = Printer.Text(pages[0]);
        foreach (var line in new[] { "Casa Pepe", "Pepe SL B123", "Factura: F-7", "Juan", "2 Paella", "- Alioli X 1", "-poco hecha",
            "Descuento aplicado (10,00%): 2,40 €", "IVA: (10%) 2,00 Base impo: 19,60", "--- TOTAL A PAGAR: 21,60 € ---",
            "Precio / persona: 10,80 € Comensales: 2", "Vuelva pronto" })
            Assert.Contains(line, invoice);
        var simplified = Printer.Text(pages[1]);
        Assert.Contains("Factura simplificada: F-7", simplified);
        Assert.DoesNotContain("Descuento", simplified);
        Assert.DoesNotContain("IVA", simplified);
    }

    [Fact]
    public void Model3_PrintsTheCompactInvoice_WithoutLineNotes()
    {
        var page = Printer.Text(Printer.Jobs(1, () => Printer.Post(Batch(With(Invoice, "{'model':3}"))))[0]);

        foreach (var line in new[] { "Casa Pepe", "Cliente: Juan", "Les atendió: Ana", "Mesa: Mesa 4", "Factura: F-7", "2 Paella", "--- TOTAL A PAGAR: 21,60 € ---" })
            Assert.Contains(line, page);
        Assert.DoesNotContain("poco hecha", page);
    }

    [Fact]
    public void Model6_PrintsTheCashRegisterClose()
    {
        var page = Printer.Text(Printer.Jobs(1, () => Printer.Post(Batch(Close)))[0]);

        foreach (var line in new[] { "CIERRE DE CAJA", "N Serie: C-1", "Cierre realizado por: Ana", "TOTALES POR TIPO DE PEDIDOS", "Local Efectivo:", "100,00 $",
            "150,00 $", "-8,00 $", "-15,00 $", "Impuestos (10%):", "16,50 $", "TOTAL GLOBAL:", "177,00 $" })
            Assert.Contains(line, page);
    }

    [Fact]
    public void Model5_OpensTheDrawerAtOnce_OrBehindThatPrintersQueuedJobs()
    {
        var drawer = new byte[] { 27, (byte)'p', 1, 50, 200 };
        Assert.Equal(new[] { drawer }, Printer.Jobs(1, () => Printer.Post(Batch(Drawer))));

        // Whatever printed last (here a job for another printer name), it waits behind that printer's queued jobs.
        Printer.Jobs(1, () => Printer.Post(Batch(With(Ticket, "{'printer':'NOPE'}"))));
        var jobs = Printer.Jobs(2, () => Printer.Post(Batch(Ticket, Drawer)));
        Assert.Equal(drawer, jobs[1]);
        Assert.Contains("Mesa 4 - T-1", Printer.Text(jobs[0]));
    }

    [Fact]
    public void Copies_PrintOnTheDefaultPrinter_WhenThePrinterIsUnknown()
    {
        var jobs = Printer.Jobs(2, () => Printer.Post(Batch(With(Ticket, "{'printer':'NOPE','printer_qty':2}"))));

        Assert.Equal(2, jobs.Length);
        Assert.All(jobs, job => Assert.Contains("Mesa 4 - T-1", Printer.Text(job)));
    }

    [Fact]
    public void SavedLogo_IsDrawnAtItsSizeAndPlace_OnTheNextCashRegisterClose()
    {
        var image = Printer.BlackImage(60, 40);
        window.OnWindow(() =>
        {
            window.Form.SelectLogo(image);
            window.Form.numLogoHeight.Value = 30;
            window.Form.cmbLogoAlignment.SelectedIndex = 2;
            window.Form.btnSaveLogo.PerformClick();
            return 0;
        });

        var saved = JObject.Parse(File.ReadAllText("settings.json"))["Logo"];
        Assert.Equal(60, (int)saved["Width"]);
        Assert.Equal(30, (int)saved["Height"]);
        Assert.Equal(2, (int)saved["Alignment"]);
        // On the right of an 80 mm page (285 wide, 10 from its edge): x 215 to 275, y 10 to 40.
        var page = Printer.Page(Printer.Jobs(1, () => Printer.Post(Batch(Close)))[0]);
        Assert.True(page.IsDark(245, 25));
        Assert.False(page.IsDark(245, 45));
        Assert.False(page.IsDark(200, 25));
    }
}
