// Stand-in for the export library that JSXLExportController calls, which is not to be had:
// only the members that the controller calls. EPPlus does the workbook work.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Syncfusion.JavaScript.Models;
using Syncfusion.XlsIO;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// This stub defines only one version, whereas the ExcelVersion enum in Syncfusion XlsIO lists
    /// several Excel file versions.
    /// </summary>
    public enum ExcelVersion { Excel2013 }
}

namespace Syncfusion.JavaScript.Models
{
    public class ImportRequest
    {
        public HttpPostedFileBase File { get; set; }
        public string Url { get; set; }
        public string Password { get; set; }
        public Stream FileStream { get; set; }
        public string FileType { get; set; }
    }
}

namespace Syncfusion.EJ.Export
{
    public enum ExportFormat { Excel, CSV }

    public static class Spreadsheet
    {
        //Writes the sheets (sheetData: one array a sheet, of rows, of cell values) to the response as a file.
        public static void Save(string sheetModel, string sheetData, string fileName, ExportFormat format, ExcelVersion version = ExcelVersion.Excel2013, string password = null)
        {
            JToken sheets = JObject.Parse(sheetModel)["sheets"];
            object[][][] data = JsonConvert.DeserializeObject<object[][][]>(sheetData);
            HttpResponse response = HttpContext.Current.Response;
            byte[] file;
            if (format == ExportFormat.CSV)
            {
                file = Encoding.UTF8.GetBytes(string.Concat(data[0].Select(row => string.Join(",", row.Select(Quote)) + "\r\n")));
                response.ContentType = "text/csv";
                fileName += ".csv";
            }
            else
            {
                using (ExcelPackage package = new ExcelPackage())
                {
                    for (int s = 0; s < data.Length; s++)
                    {
                        ExcelWorksheet sheet = package.Workbook.Worksheets.Add((string)sheets[s]["name"]);
                        for (int r = 0; r < data[s].Length; r++)
                            for (int c = 0; c < data[s][r].Length; c++)
                                sheet.Cells[r + 1, c + 1].Value = data[s][r][c];
                    }
                    // The version argument is ignored in this stub, so a workbook always comes out
                    // as .xlsx whatever version is passed; in Syncfusion XlsIO, the chosen
                    // ExcelVersion decides the saved file format.
                    file = package.GetAsByteArray(password);
                }
                response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                fileName += ".xlsx";
            }
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.BinaryWrite(file);
            response.Flush();
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        static string Quote(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        //Reads a picture, or a workbook or CSV file from a stream or a URL, into JSON for the page.
        public static string Open(ImportRequest args)
        {
            if (args.File != null)
            {
                byte[] image = new BinaryReader(args.File.InputStream).ReadBytes(args.File.ContentLength);
                return JsonConvert.SerializeObject(new { image = "data:" + args.File.ContentType + ";base64," + Convert.ToBase64String(image) });
            }
            if (args.FileStream == null)
            {
                args.FileStream = new MemoryStream(new WebClient().DownloadData(args.Url));
                args.FileType = args.Url.Split('.').Last();
            }
            MemoryStream stream = new MemoryStream();
            args.FileStream.CopyTo(stream);
            stream.Position = 0;
            ExcelPackage package;
            if (args.FileType == "csv")
            {
                //EPPlus 4.5 loses the last line's values when a text qualifier is set: end with an empty line, then delete its row.
                package = new ExcelPackage();
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Sheet1");
                sheet.DeleteRow(sheet.Cells["A1"].LoadFromText(new StreamReader(stream).ReadToEnd().TrimEnd('\r', '\n') + "\r\n", new ExcelTextFormat { TextQualifier = '"' }).End.Row);
            }
            else
                package = new ExcelPackage(stream, args.Password);
            using (package)
            {
                var sheets = package.Workbook.Worksheets.Select(sheet => new { name = sheet.Name });
                var data = from sheet in package.Workbook.Worksheets
                           let end = sheet.Dimension?.End
                           select Enumerable.Range(1, end?.Row ?? 0).Select(r => Enumerable.Range(1, end.Column).Select(c => sheet.GetValue(r, c)));
                return JsonConvert.SerializeObject(new { sheetModel = new { sheets }, sheetData = data });
            }
        }
    }
}
