/* Stand-in for the native libwkhtmltox library: a loadable placeholder; PDFs are made by the wkhtmltopdf program (see PdfTools.cs). */
int wkhtmltox_placeholder = 1;
