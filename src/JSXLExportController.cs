using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Syncfusion.EJ.Export;
using Syncfusion.JavaScript.Models;
using System.Web.UI;
using System.ServiceModel.Web;
using System.ServiceModel;
using Syncfusion.XlsIO;

namespace SpreadsheetService
{
    [XmlSerializerFormat]
    [ServiceContract(Namespace = "")]
    public class JSXLExportController : ApiController
    {
        //To Export Spreadsheet to Excel
        [AcceptVerbs("POST")]
        [ActionName("ExportToExcel")]
        public void ExportToExcel()
        {
            //Gets JSON data from client side and deserializes to export to excel.
            string data = HttpContext.Current.Request.Params["sheetModel"];
            string sheetdata = HttpContext.Current.Request.Params["sheetData"];
            // An empty or missing password selects the overload that adds no protection.
            string password = HttpContext.Current.Request.Params["password"];

            //Param1, Param2 - JSON data
            //Param3 - Name of the Excel file to be exported
            //Param4 - Export format type
            //Param5 - Excel version to export

            if (!string.IsNullOrEmpty(password))
                Syncfusion.EJ.Export.Spreadsheet.Save(data, sheetdata, "sample", Syncfusion.EJ.Export.ExportFormat.Excel, Syncfusion.XlsIO.ExcelVersion.Excel2013, password);
            else
                Syncfusion.EJ.Export.Spreadsheet.Save(data, sheetdata, "sample", Syncfusion.EJ.Export.ExportFormat.Excel, Syncfusion.XlsIO.ExcelVersion.Excel2013);
        }

        //To Export Spreadsheet to CSV
        [AcceptVerbs("Post")]
        [ActionName("ExportToCsv")]
        public void ExportToCsv()
        {
            //Gets JSON data from client side and deserializes to export to CSV.
            string data = HttpContext.Current.Request.Params["sheetModel"];
            string sheetdata = HttpContext.Current.Request.Params["sheetData"];

            //Param1, Param2 - JSON data
            //Param3 - Name of the file to be exported
            //Param4 - Export format type

            Syncfusion.EJ.Export.Spreadsheet.Save(data, sheetdata, "sample", Syncfusion.EJ.Export.ExportFormat.CSV);
        }

        /// <summary>
        /// The first posted file picks the source: a file with an image type, no file at all (a
        /// URL), or any other file read as a stream.
        /// </summary>
        [AcceptVerbs("Post")]
        [ActionName("Import")]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract]
        public HttpResponseMessage Import()
        {
            var httpPostedFile = HttpContext.Current.Request.Files;
            ImportRequest args = new ImportRequest();

            //From file picker
            if (httpPostedFile.Count > 0 && httpPostedFile[0].ContentType.IndexOf("image") > -1)
            {
                // IndexOf is case-sensitive, so only content types containing lowercase "image"
                // take this branch.
                args.File = new HttpPostedFileWrapper(httpPostedFile[0]);
            }

            //From Url
            else if (httpPostedFile.Count == 0)
            {
                args.Url = HttpContext.Current.Request.Form["url"];
                //Only from the origins that IMPORT_ORIGINS lists
                if (!(Environment.GetEnvironmentVariable("IMPORT_ORIGINS") ?? "").Split(' ').Contains(new Uri(args.Url).GetLeftPart(UriPartial.Authority)))
                    throw new HttpResponseException(System.Net.HttpStatusCode.Forbidden);
                args.Password = HttpContext.Current.Request.Form["password"];
            }

            //From base64
            else
            {
                System.Web.HttpPostedFile file = httpPostedFile[0];
                args.FileStream = file.InputStream;
                // The type is the text after the last dot: book.v2.xlsx gives xlsx, and a name
                // without a dot gives the whole name.
                args.FileType = file.FileName.Split('.')[(file.FileName.Split('.')).Length - 1];
                args.Password = HttpContext.Current.Request.Form["password"];
                args.File = null;

            }

            string json = Syncfusion.EJ.Export.Spreadsheet.Open(args);
            // The JSON goes back as UTF-8 text/plain with the default 200 status.
            return new HttpResponseMessage { Content = new StringContent(json, System.Text.Encoding.UTF8, "text/plain") };
        }
    }
}
