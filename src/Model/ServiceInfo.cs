using System.Collections.Generic;
using Intel.Overclocking.SDK;

namespace CPU_DRAM_OC.Model
{
    public class ServiceInfo
    {
        /// <summary>
        /// Entry 0 is the processor's brand string, which MainWindow shows as CPU_name.
        /// </summary>
        public List<ServiceInfoData> GetServiceInfoList()
        {
            List<ServiceInfoData> list = new List<ServiceInfoData>();
            list.Add(new ServiceInfoData { Data = Processor.BrandString });
            return list;
        }
    }

    public class ServiceInfoData
    {
        public string Data { get; set; }
    }
}
