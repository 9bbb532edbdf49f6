/*
 * Turns a received byte block into a project file on disk. The XBL part and the zipped project
 * bytes are split out with the statically imported ProjectUtils helpers. The zip is written to the
 * temp folder and extracted into its own temp directory, and the path of the extracted file is
 * recorded. The opened archive is kept in _zipProjFile. ClearFiles and MoveProjectFile rely on
 * state left by a successful InitializeProject, so it must be called first.
 */
using System;
using System.IO;
using System.IO.Compression;
using static QuameTix.JalvirixUtils.ProjectUtils;

namespace QuameTix
{
    public class RecProjectParser
    {
        /*
         * Clase que se encarga de parsear la información de proyecto recibida
         */

        private const string REC_FILE_NAME = "receivedFile.zip";
        /// <summary>
        /// Folder name under the system temp path. Path.GetTempPath ends with a separator, so plain
        /// concatenation builds a valid path.
        /// </summary>
        private const string REC_FILE_PATH = "IBMapsProject";

        private byte[] _xblData;
        /// <summary>
        /// Array de bytes con la información para el fichero de retransmisión XBL
        /// </summary>
        public byte[] XBLData { get { return _xblData; } }

        private byte[] _projectData;

        private string _projFolder; // tmp directory for project extraction
        private string _projPath;
        public string ProjectPath { get { return _projPath; } }

        private ZipArchive _zipProjFile;

        /// <summary>
        /// Returns ERR_INVALID_ZIP, after removing the partial files, when writing out the archive
        /// or extracting it fails. It returns ERR_INVALID_BYTES for any other exception.
        /// </summary>
        public bool InitializeProject(byte[] rawData, out Project_Rec_Error err)
        {
            string zFile = Path.GetTempPath() + REC_FILE_NAME;
            _projFolder = Path.GetTempPath() + REC_FILE_PATH;
            _projPath = "";

            try
            {
                // En primer lugar extraer los datos del bloque XBL
                _xblData = ExtractXBLDataFromComplete(rawData);

                // A continuación extraer los datos del proyecto
                _projectData = ExtractProjectData(rawData, 0);

                // Pasar a fichero
                File.WriteAllBytes(zFile, _projectData);

                // Extraer todo a un directorio temporal
                try
                {
                    // ExtractToDirectory throws if a target file already exists, so a folder left
                    // from an earlier run is deleted first.
                    if (Directory.Exists(_projFolder))
                    {
                        Directory.Delete(_projFolder, true);
                    }
                    // The archive stays open after extraction and is released only in ClearFiles
                    // or in the failure path below.
                    _zipProjFile = ZipFile.OpenRead(zFile);
                    ZipFileExtensions.ExtractToDirectory(_zipProjFile, _projFolder);


                }
                catch
                {
                    if (_zipProjFile != null)
                    {
                        _zipProjFile.Dispose();
                    }
                    if (File.Exists(zFile))
                    {
                        File.Delete(zFile);
                    }
                    if (Directory.Exists(_projFolder))
                    {
                        Directory.Delete(_projFolder, true);
                    }

                    err = Project_Rec_Error.ERR_INVALID_ZIP;
                    return false;
                }


                // Existe solo un fichero
                foreach(string dirPath in Directory.GetFiles(_projFolder))
                {
                    // Only top-level files are looked at, and the last one listed wins. If the
                    // folder holds no files, ProjectPath stays empty while the result is still OK.
                    _projPath = dirPath;
                }      

                err =  Project_Rec_Error.OK;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                err = Project_Rec_Error.ERR_INVALID_BYTES;
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Expects a prior successful InitializeProject, since it disposes _zipProjFile without a
        /// null check. It removes the extracted file and folder, while the temp zip file is left in
        /// place.
        /// </summary>
        internal void ClearFiles()
        {
            _zipProjFile.Dispose();

            if (File.Exists(_projPath))
            {
                File.Delete(_projPath);
            }
            if (Directory.Exists(_projFolder))
            {
                Directory.Delete(_projFolder, true);
            }
        }
        /// <summary>
        /// Removes any file already at the destination, because File.Move does not overwrite. After
        /// the move, ClearFiles finds no file at ProjectPath and only deletes the folder.
        /// </summary>
        internal void MoveProjectFile(string newProjectDefPath)
        {
            if(File.Exists(newProjectDefPath))
            {
                File.Delete(newProjectDefPath);
            }
            File.Move(_projPath, newProjectDefPath);
        }
    }
}
