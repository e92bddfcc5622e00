/*
 * Plain holder for four package counts (installed, broken, downloaded and upgradable), each
 * starting at zero and freely set by callers.
 */
namespace cubeget
{
    public class CubePackageCount
    {
        private int installed = 0, broken = 0, downloaded = 0, upgradable = 0;

        public int Installed
        {
            get { return installed; }
            set { installed = value; }
        }
        public int Broken
        {
            get { return broken; }
            set { broken = value; }
        }
        public int Downloaded
        {
            get { return downloaded; }
            set { downloaded = value; }
        }
        public int Upgradable
        {
            get { return upgradable; }
            set { upgradable = value; }
        }
    }
}
