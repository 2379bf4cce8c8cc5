using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;


namespace Argon.Utilities
{
    public static class GZipUtility
    {

        public static void CompressFile(string rawFullName, string compressedFullName)
        {

            FileStream sourceFile = File.OpenRead(rawFullName);
            // The ".gz" suffix is appended here, so callers pass the output name without it.
            FileStream destFile = File.Create(compressedFullName + ".gz");

            // The whole source file is read into one array, so file size is bounded by available
            // memory and array limits.
            byte[] buffer = new byte[sourceFile.Length];
            sourceFile.Read(buffer, 0, buffer.Length);

            // Disposing the GZipStream flushes the gzip footer and also closes destFile, so the
            // later Close calls act on closed streams.
            using (GZipStream output = new GZipStream(destFile, CompressionMode.Compress))
            {
                Console.WriteLine("Compressing {0} to {1}.", sourceFile.Name, destFile.Name, false);

                output.Write(buffer, 0, buffer.Length);
            }

            //AFTER CREATE THE .gz, close all the files.
            sourceFile.Close();
            destFile.Close();
        }


        public static void UncompressFile(string compressedFullName, string uncompressedFullName)
        {
            FileStream sourceFile = File.OpenRead(compressedFullName);
            FileStream destFile = File.Create(uncompressedFullName);

            //Read buffer from .gz
            byte[] buffer = new byte[20000000];//20Mb
            int numRead;
            using (GZipStream input = new GZipStream(sourceFile, CompressionMode.Decompress, false))
            {
                //write buffer to destfile
                numRead = input.Read(buffer, 0, buffer.Length);
                while (numRead > 0)
                {
                    destFile.Write(buffer, 0, numRead);
                    numRead = input.Read(buffer, 0, buffer.Length);
                }
            }

            sourceFile.Close();
            destFile.Close();
        }


        public static byte[] UncompressFile(byte[] compressedData)
        {
            byte[] uncompressedData = null;
            Stream sourceStream = new MemoryStream(compressedData);

            //Read buffer from .gz
            byte[] buffer = new byte[20000000];//20Mb
            int numberRead;
            using (GZipStream input = new GZipStream(sourceStream, CompressionMode.Decompress, false))
            {
                using (MemoryStream output = new MemoryStream())
                {
                    //read buffer from dataStream and write to buffer
                    numberRead = input.Read(buffer, 0, buffer.Length);
                    while (numberRead > 0)
                    {
                        output.Write(buffer, 0, numberRead);
                        numberRead = input.Read(buffer, 0, buffer.Length);
                    }
                    //write the content of inputted buffer to output
                    uncompressedData = output.ToArray();
                }
            }

            //houseKeeping
            sourceStream.Close();
            sourceStream.Dispose();

            return uncompressedData;
        }



		/// <summary>
		/// go to calculation data compressed folder
		/// uncompress the files matching the calculator version
		/// 
		/// prevent the version confusion. remove the old version
		/// </summary>
		public static void DecompressDataFiles(TextBox textBox, Form callingForm, string calculatorVersion, string uncompressedDataFolder)
		{
			DirectoryInfo workingFolder = new DirectoryInfo(Application.StartupPath + @"\CalculationData");

			foreach (FileInfo compressedFile in workingFolder.GetFiles("*.gz"))
			{
				GC.Collect();

				//Unzip the file into the UncompressedData folder 
				//BUT ONLY if the incoming file is compatible AND has not already been uncompressed
				if (compressedFile.Name.IndexOf(calculatorVersion) > 0)
				{
					textBox.Text = compressedFile.Name;
					string uncompressedName = null;
					// Strips the last extension, e.g. "data_v2.bin.gz" becomes "data_v2.bin".
					int extensionLocation = compressedFile.Name.LastIndexOf(".");
					if (extensionLocation >= 0)
					{
						uncompressedName = uncompressedDataFolder + @"\" + compressedFile.Name.Remove(extensionLocation);
					}

					FileInfo targetFile = new FileInfo(uncompressedName);
					if (targetFile != null)
					{
						//Holding Control forces an uncompress without
						//having to actually delete anything from the Uncompressed folders
						bool forceUncompress = false;
						// Holding Control while this runs makes every matching archive overwrite
						// its existing uncompressed copy.
						if (Control.ModifierKeys == Keys.Control)
						{
							forceUncompress = true;
						}

						if (!targetFile.Exists || forceUncompress)
						{
							GZipUtility.UncompressFile(compressedFile.FullName, uncompressedName);
						}
					}
				}
				else   //delete candidate
				{
					// Delete failures are ignored so one locked file does not stop processing the
					// rest.
					try
					{
						File.Delete(compressedFile.FullName);
					}
					catch (Exception)
					{
					}
				}
				// Repaints the form between files so the status text in textBox is shown during
				// the loop.
				callingForm.Refresh();
			}

			//residue cleanup.
			foreach (FileInfo compressedFile in workingFolder.GetFiles())
			{
				//compare version numbers and compressed nature of the folder
				int comparison = compressedFile.Name.IndexOf(calculatorVersion);

				//if the folder isn't compatible and it isn't compressed delete it
				if (comparison == 0 || comparison == -1) //if either folder has wrong name or is uncompressed file
				{
					textBox.Text = "Cleaning up data files folder ...";
					try
					{
						File.Delete(compressedFile.FullName);
					}
					catch (Exception)
					{
					}
					callingForm.Refresh();
				}

			}
		}
    }
}
