/*
 * Shows live CPU frequency, memory frequency, temperature, voltage and usage gauges, and lets the
 * user change CPU power limits, turbo ratios, voltage and memory timing profiles through the
 * tuning library and a WMI byte block. The constructor checks two registry bits, then polls a
 * Windows service. Once the service runs, TuningControls, the WMI defaults and the CPU and memory
 * pages are filled in that order, and only then is SL_Init set. Handlers compare edits with the
 * Active_* snapshots and raise change_* flags, which Read_timer turns into the save button's
 * state. Saving goes through a confirmation dialog, then Set_CPUOC applies the CPU changes, or
 * Set_MemoryOC writes the profile and restarts the machine.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CPU_DRAM_OC.Model;
using Intel.Overclocking.SDK;
using CPU_DRAM_OC.Control;
using System.Management;
using Microsoft.Win32;
using System.Windows.Threading;
using System.ServiceProcess;

using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Tuning;


namespace CPU_DRAM_OC
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    

    public partial class MainWindow : Window
    {
        #region  to ajust UI size
        /// <summary>
        /// Passes commands and icon states out through FileExec and UpdateCPUOCIcon. It is created
        /// in the constructor before the registry check, so it exists even when the window closes
        /// at once.
        /// </summary>
        WMIEvent SetWMI;
        /// <summary>
        /// The designed window size, captured before FitWindowSize rescales Width and Height, so
        /// the scaling starts from the XAML size.
        /// </summary>
        private double _dbRawWidth;
        private double _dbRawHeight;

        /// <summary>
        /// Every Find by Id in this window reads this list. After a Tune call it keeps the old
        /// values until GetAvailableControls is called again, which Set_CPUOC and WriteWMI_package2
        /// do after their writes.
        /// </summary>
        public List<ClientTuningControl> TuningControls { get; set; }
        /// <summary>
        /// Filled in Loaded_xtu. The Data of its first entry becomes CPU_name, which ReadOEM
        /// matches against the RATIO section keys.
        /// </summary>
        public List<ServiceInfoData> ServiceInfo { get; set; }
        /// <summary>
        /// Monitor descriptions whose Maximum values set the memory and temperature gauge scales in
        /// Update_InfoUI. Live readings come from monitor.GetMonitorValue instead.
        /// </summary>
        public List<ClientMonitor> MonitorControls { get; set; }
        

        

        /// <summary>
        /// Ticks every 100 ms. Read_timer_Tick reads the sensors on one tick and animates the
        /// gauges on the next nine, so a new reading arrives about once a second.
        /// </summary>
        DispatcherTimer Read_timer = new DispatcherTimer();
        /// <summary>
        /// Polls for the service. The first check comes after 100 ms and every later one after 1 s,
        /// because checkService_Tick sets the interval at the end of each tick.
        /// </summary>
        DispatcherTimer checkService = new DispatcherTimer();
        /// <summary>
        /// Shown before InitializeComponent and closed when the service is found running.
        /// BTN_OK_Click replaces it with a fresh window for the memory save, and Set_MemoryOC
        /// closes that one before restarting.
        /// </summary>
        LoadingWindow loadingW = new LoadingWindow();

        /// <summary>
        /// Start and target of the CPU gauge animation, in degrees from -127 to 127, where -127 is
        /// empty and 127 is full scale.
        /// </summary>
        double angle_old = 0;
        double angle_new = 0;
        /// <summary>
        /// Last colour components written by Update_freq_ui_color. The M set below belongs to the
        /// memory arc and the T set to the temperature arc.
        /// </summary>
        byte r_old = 36;
        byte g_old = 255;

        /// <summary>
        /// Start and target angles of the memory gauge, in the same -127 to 127 span.
        /// </summary>
        double angle_old_M = 0;
        double angle_new_M = 0;
        byte Mr_old = 36;
        byte Mg_old = 255;

        /// <summary>
        /// Start and target angles of the temperature gauge, in the same span.
        /// </summary>
        double angle_old_T = 0;
        double angle_new_T = 0;
        byte Tr_old = 120;
        byte Tg_old = 225;
        byte Tb_old = 211;

        /// <summary>
        /// English fallback text for the AC power warning. LoadMultiLang replaces it from
        /// oclanguage.ini, and show_ACWarning puts it in the dialog.
        /// </summary>
        string warning_tag = "Please plug in the power.";

        /// <summary>
        /// Slider values captured the last time Update_CPUsetUI filled the page. Each ValueChanged
        /// handler compares its slider with these to set or clear its change_* flag. Active_PLTime
        /// holds a slider position rather than a time, and Active_VR is -1 when the VR limit was on
        /// auto.
        /// </summary>
        double Active_PL1 = 0;
        double Active_PLTime = 0;
        double Active_PL2 = 0;
        double Active_VR = 0;
        double Active_R1 = 0;
        double Active_R2 = 0;
        double Active_R3 = 0;
        double Active_R4 = 0;
        double Active_R5 = 0;
        double Active_R6 = 0;
        double Active_R7 = 0;
        double Active_R8 = 0;
        double Active_CR = 0;
        double Active_CPUoffset = 0;
        double Active_CPUoverrid_offset = 0;
        double Active_CPUoverrid = 0;

        /// <summary>
        /// Design-to-screen ratios from FitWindowSize; for example 1920 / 2560 gives 0.75. The
        /// dialogs in BTN_save_Click and show_ACWarning divide their sizes by these too.
        /// </summary>
        float rateW;
        float rateH;
        /// <summary>
        /// Latest gauge readings: CPU frequency as the monitor value times 1000, memory frequency
        /// rounded, and temperature rounded to whole degrees.
        /// </summary>
        int freq_new = 0;
        int freq_M_new = 0;
        int Temp_new = 0;
        /// <summary>
        /// Full-scale values of the three gauges. The Update_*_ui methods map a reading to an angle
        /// as reading / (full / 254) - 127.
        /// </summary>
        int CPUFreqFull = 0;
        int MemoryFreqFull = 0;
        int TempFull = 0;
        /// <summary>
        /// Position in the read-and-animate cycle of Read_timer_Tick; 0 and 11 mean read now.
        /// </summary>
        int timer_count = 0;

        /// <summary>
        /// Memory profile index read from control 64 at start: 0 default, 1 custom, and 2 and 3 the
        /// two XMP profiles, matching the radio buttons in BTN_DIMMprofile.
        /// </summary>
        int Active_profile = 0;

        /// <summary>
        /// Raw values from the GetXMP byte block. PL1 and PL2 are divided by 1000 before they reach
        /// a slider. The voltage offset is a 16-bit value in which anything above 32768 is made
        /// negative in Update_CPUsetUI. All three stay 0 if the WMI call fails.
        /// </summary>
        uint Pl1_Default = 0;
        uint Pl2_Default = 0;
        uint VoltOffset_Default = 0;

        byte b_old = 240;
        byte Mb_old = 240;
        

        
        /// <summary>
        /// Set when a new reading changes a gauge target, and cleared on the tenth animation tick,
        /// when the arc snaps to its target.
        /// </summary>
        bool updateFreqUI = false;
        bool updateMemoryFreqUI = false;
        bool updateTempUI = false;
        /// <summary>
        /// False while code fills the sliders, so the ValueChanged and click handlers skip their
        /// linking and change tracking. checkService_Tick and Set_CPUOC set it to true only after
        /// Update_CPUsetUI returns.
        /// </summary>
        bool SL_Init = false;
        /// <summary>
        /// Whether the settings page is slid in. The two page buttons use it to choose between the
        /// show storyboard and a page switch.
        /// </summary>
        bool page_isShow = false;
        /// <summary>
        /// One dirty flag per CPU setting. Set_CPUOC writes only the settings whose flag is set,
        /// and Read_timer_Tick enables the save button while any of them is set on the CPU page.
        /// Update_CPUsetUI clears them all.
        /// </summary>
        bool change_PL1 = false;
        bool change_PLTime = false;
        bool change_PL2 = false;
        bool change_VR = false;
        bool change_R1 = false;
        bool change_R2 = false;
        bool change_R3 = false;
        bool change_R4 = false;
        bool change_R5 = false;
        bool change_R6 = false;
        bool change_R7 = false;
        bool change_R8 = false;
        bool change_CR = false;
        /// <summary>
        /// Dirty flag for the memory page. Profile changes and edits to the custom timing boxes set
        /// it, and the start of Set_MemoryOC clears it.
        /// </summary>
        bool change_profile = false;
        bool change_CPUVoltage = false;

        bool service_running = false;

        /// <summary>
        /// True when control 88 was present at the last fill, which puts the voltage in override
        /// mode. The two mode buttons compare against it.
        /// </summary>
        bool Active_CPUVoltage_OverridMode = false;

        /// <summary>
        /// Counts read cycles between temperature reads. Starting at 6 makes the first read cycle
        /// include the temperature; after that it is read on every sixth cycle, about every six
        /// seconds.
        /// </summary>
        int timer_temp=6;
        string _RestartNow = "";
        string _rebootMsg = "";
        string Lang_tag1 = "";
        string _later = "";

        bool Active_PL2_EN = false;
        /// <summary>
        /// Set by ReadOEM when the CRO key is 0. SL_ratio1_ValueChanged then copies the first ratio
        /// into the cache ratio.
        /// </summary>
        bool Sync_CacheRatio = false;

        ServiceInfo serviceInfo;
        TuningInfo tuningInfo;
        MonitorInfo monitor;
        

        /// <summary>
        /// The whole supported list of control 19. box_ratio only ever shows a slice of it, chosen
        /// by the reference clock.
        /// </summary>
        List<decimal> ratio_SupportList = new List<decimal>();

        #endregion

        /// <summary>
        /// Set in init_xtu from TuningLibrary.Instance. Every Tune call goes through it.
        /// </summary>
        public ITuningLibrary SetTuning;
        readonly ProfileInfo profileInfo;

        

        private ClientMonitor selectedMonitor;
        private string selectedMonitorValue;

        /// <summary>
        /// Filled by GetMemoryInfo with the total capacity in MB and the highest module speed. The
        /// speed is the memory gauge's fallback full scale.
        /// </summary>
        MainWindow.GarneliaMemory MyGarneliaMemory;

        /// <summary>
        /// Created in init_xtu and read on each read cycle. cpuCounter gives total processor time
        /// and ramCounter gives available MB.
        /// </summary>
        PerformanceCounter cpuCounter;
        PerformanceCounter ramCounter;
        

        /// <summary>
        /// Shared event log whose source and log name the constructor sets.
        /// </summary>
        private static EventLog outlog = new EventLog();

        public MainWindow()
        {
            // The loading window is shown first, so something is on screen while the window builds
            // and while the service poll runs.
            loadingW.Show();
            
            InitializeComponent();

            outlog.Source = "PowerBIOSServer_Out";
            outlog.Log = "OutLog";
            // LoadMultiLang writes into BTN_quit and BTN_save, so it must run after
            // InitializeComponent has created them.
            LoadMultiLang();

            // lodctr /r is the Windows tool that rebuilds performance counter settings. It is
            // handed to FileExec before init_xtu creates the two PerformanceCounter objects.
            SetWMI = new WMIEvent();
            SetWMI.FileExec("Lodctr", "/r");

            // WMI122 is stored as text under the hotkey key. A missing value gives "0", and text
            // that does not parse leaves 0; either way both bits test clear and the window closes.
            String get_Checkbtn = Convert.ToString(Registry.GetValue(@"HKEY_CURRENT_USER\Software\hotkey\", "WMI122", "0"));
            int get_Checkbtn1 = 0;
            int.TryParse(get_Checkbtn, out get_Checkbtn1);
            // Bit 23 of WMI122 enables CPU OC and bit 24 enables XMP, as tested again in
            // Check_CPUOC_XMP_Support. If neither bit is set, the loading window and this window
            // close before the service poll starts, and the program ends.
            if ((get_Checkbtn1 >> 23 & 1) == 0 && (get_Checkbtn1 >> 24 & 1) == 0)
            {
                loadingW.Close();
                Close();
                return;
            }


            // The designed size is saved before FitWindowSize divides it by the screen ratios.
            _dbRawWidth = this.Width;
            _dbRawHeight = this.Height;
            FitWindowSize();
            // The window stays hidden until checkService_Tick finds the service running.
            this.Visibility = Visibility.Hidden;

            // The poll starts at 100 ms, and checkService_Tick slows it to 1 s after the first
            // tick.
            checkService.Interval = TimeSpan.FromMilliseconds(100);
            checkService.Tick += new EventHandler(checkService_Tick);
            checkService.Start();
            
        }


        /// <summary>
        /// Waits for the tuning service. On the first tick that sees it running, the page is built
        /// in a fixed order. init_xtu loads TuningControls, and GetPL1PL2_Default reads the
        /// defaults that Update_CPUsetUI and later resets use. Then the memory page is filled.
        /// SL_Init is set last, so handlers fired by those fills do nothing. A fresh
        /// ServiceController is made and disposed on each tick.
        /// </summary>
        private void checkService_Tick(object sender, EventArgs e)
        {
            ServiceController service = new ServiceController();
            service.ServiceName = "XTU3SERVICE";
            

            if (service.Status == ServiceControllerStatus.Running)
            {
                // Stopping first keeps a later tick from building the page a second time.
                checkService.Stop();
                service_running = true;
                this.Visibility = Visibility.Visible;

                init_xtu();

                loadingW.Close();
                GetPL1PL2_Default();
                Update_CPUsetUI(false);
                UpdateMemorySetUI();
                SL_Init = true;

            }
            service.Dispose();
            // This runs on every tick, so retries after the first come every second. Setting the
            // interval after Stop does not restart the timer.
            checkService.Interval = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Reads WMI122 again to show or hide the CPU and memory page buttons.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Check_CPUOC_XMP_Support();
        }



        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The counters must exist before Update_InfoUI starts Read_timer, which reads them.
        /// </summary>
        private void init_xtu()
        {
            InitializeComponent();
            InitialiseCPUCounter();
            InitializeRAMCounter();

            

            // TuningLibrary.Instance is a shared instance; Set_TuningID and Set_MemoryOC call Tune
            // on it.
            this.SetTuning = TuningLibrary.Instance;
            Loaded_xtu();

            
        }

        /// <summary>
        /// Loads the service, tuning and monitor lists that the rest of the window reads, then
        /// sizes the gauges and starts Read_timer through Update_InfoUI.
        /// </summary>
        private void Loaded_xtu()
        {
            serviceInfo = new CPU_DRAM_OC.Model.ServiceInfo();
            ServiceInfo = serviceInfo.GetServiceInfoList();

            // ReadOEM later matches this text, upper-cased, against the RATIO keys.
            CPU_name.Content = ServiceInfo[0].Data;

            tuningInfo = new TuningInfo();
            TuningControls = tuningInfo.GetAvailableControls();

            // GetMemoryInfo runs before Update_InfoUI, which falls back to MyGarneliaMemory.Speed
            // when monitor 17 is absent.
            GetMemoryInfo();

            monitor = new CPU_DRAM_OC.Model.MonitorInfo();
            MonitorControls = monitor.GetAvailableMonitors();
             
            Update_InfoUI();
               

        }

        /// <summary>
        /// Sets the CPU, memory and temperature gauge scales and the frequency labels, points the
        /// needle at the current CPU clock and restarts Read_timer. CPU values are bus clock times
        /// ratio. For example, a bus clock of 100 and a current ratio of 30 give t_sys_max 3000. A
        /// default ratio of 45 for control 29 gives t_turbo_max 4500. An active ratio of 48 gives a
        /// full scale of 4800, the larger of the active and default top ratios.
        /// </summary>
        private void Update_InfoUI()
        {

            decimal BusClock;
            decimal MaxRatio;
            decimal sys_max;
            decimal turbo_max = 0;
            decimal CPU_max_turbo = 0;
            decimal CurrentRatio;
            BusClock = new decimal();
            MaxRatio = new decimal();
            CurrentRatio = new decimal();
            sys_max = 0;
            int full_clock = 0;
            // Absent controls leave their values at zero. With no bus clock the full scale is 0,
            // and the step test below puts the needle at 0.
            if (TuningControls.Find(x => x.Id == 0) != null)
            {
                CurrentRatio = TuningControls.Find(x => x.Id == 0).ActiveValue;


            }
            if (TuningControls.Find(x => x.Id == 1) != null)
            {
                BusClock = TuningControls.Find(x => x.Id == 1).ActiveValue;

            }
            if (TuningControls.Find(x => x.Id == 29) != null)
            {
                MaxRatio = Convert.ToInt16(TuningControls.Find(x => x.Id == 29).GetMaxPossibleValue());
                CPU_max_turbo = Convert.ToInt16(TuningControls.Find(x => x.Id == 29).DefaultValue);
                sys_max = Convert.ToInt16(TuningControls.Find(x => x.Id == 29).ActiveValue);

            }
            full_clock = (int)Math.Round(CurrentRatio * BusClock, 0);

            t_sys_max.Text = full_clock.ToString();


            turbo_max = (int)Math.Round(BusClock * CPU_max_turbo);
            t_turbo_max.Text = turbo_max.ToString();

            if (sys_max >= CPU_max_turbo)
            {
                full_clock = (int)Math.Round(BusClock * sys_max);
            }
            else
            {
                full_clock = (int)Math.Round(BusClock * CPU_max_turbo);
            }

            CPUFreqFull = full_clock;

            GPU_max.Content = CPUFreqFull.ToString();

            // The gauge spans 254 degrees, so step is the frequency per degree, rounded to one
            // decimal. With a full scale of 4800 the step is 18.9, and a current 3000 gives 3000 /
            // 18.9 = 158.7, rounded to 159, minus 127, which is 32 degrees.
            double step = Math.Round((double)CPUFreqFull / 254, 1);
            if (step == 0)
            {
                angle_new = 0;
            }
            else
            {
                angle_new = (Math.Round((double)(CurrentRatio * BusClock) / step, 0)) - 127;
            }


            RotateTransform max_rotate = new RotateTransform(angle_new);
            grid_cpu_freq_max.RenderTransform = max_rotate;


            // The memory scale is monitor 17's Maximum when it exists, and otherwise the fastest
            // module speed from GetMemoryInfo.
            if (MonitorControls.Find(x => x.Id == 17) != null)
            {
                decimal m_max = MonitorControls.Find(x => x.Id == 17).Maximum;
                MemoryFreqFull = (int)m_max;
            }
            else
            {
                MemoryFreqFull = MyGarneliaMemory.Speed;
            }

            M_max.Content = MemoryFreqFull.ToString();



            // The temperature scale is the monitor's Maximum plus 20, so a Maximum of 100 gives
            // 120. Read_timer_Tick reads the same monitor for the live temperature.
            decimal Temp_freq_full = MonitorControls.Find(x => x.Id == 2701131777).Maximum;
            
            TempFull = (int)Temp_freq_full + 20;



            // Set_CPUOC calls this again, so the handlers are removed before they are added.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

            // Removing the Tick handler before adding it keeps a single handler when this method
            // runs again after a save. Start restarts the timer that Set_CPUOC stopped.
            Read_timer.Interval = TimeSpan.FromMilliseconds(100);
            Read_timer.Tick -= new EventHandler(Read_timer_Tick);
            Read_timer.Tick += new EventHandler(Read_timer_Tick);
            Read_timer.Start();

        }

        /// <summary>
        /// Fills the CPU page from TuningControls. With LoadDefault false each slider shows the
        /// active value. With true it shows the default and sets the matching change_* flag
        /// wherever default and active differ, so a reset can be saved. Each absent control has its
        /// panel removed. Each filled slider's value is copied into its Active_* field for the
        /// change handlers to compare against.
        /// </summary>
        private void Update_CPUsetUI(bool LoadDefault)
        {
            decimal CPU_Cur_Value;
            string CPU_min_s, CPU_max_s;

            bool isAuto = false;

            List<Decimal> plis = new List<Decimal>();

            // All flags are cleared first, so after a fill only defaults that differ from active
            // values count as changes.
            change_PL1 = false;
            change_PLTime = false;
            change_PL2 = false;
            change_R1 = false;
            change_R2 = false;
            change_R3 = false;
            change_R4 = false;
            change_R5 = false;
            change_R6 = false;
            change_R7 = false;
            change_R8 = false;
            change_CR = false;
            change_CPUVoltage = false;
            change_VR = false;

            if (TuningControls.Find(x => x.Id == 48) != null)
            {

                if (LoadDefault)
                {
                    // The division is done on the uint before the conversion, so the fraction is
                    // lost. For example, 45500 becomes 45.
                    CPU_Cur_Value = Pl1_Default / 1000;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 48).ActiveValue)
                    {
                        change_PL1 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 48).ActiveValue;
                }


                // The list needs at least three entries. The step is the gap between its second
                // and third entries, and the top is the next-to-last entry; second and third
                // entries of 5 and 10 give a step of 5.
                plis = TuningControls.Find(x => x.Id == 48).SupportedValues;

                SL_powerlimit1.TickFrequency = (double)(plis[2]- plis[1]);
                SL_powerlimit1.SmallChange = (double)(plis[2] - plis[1]);

                SL_powerlimit1.Maximum = (double)plis[plis.Count - 2];




                int plis_count = plis.Count();

                bool noMax = false;
                int noMaxPosition = 0;

                for (int t = 0; t < plis_count; t++)
                {
                    // decimal.MaxValue marks "no limit" in the supported list.
                    if (plis[t] == decimal.MaxValue)
                    {
                        noMax = true;
                        noMaxPosition = t;
                    }
                }
                isAuto = noMax;

                // When the list holds the no-limit marker, the bottom is the second entry, and
                // otherwise it is the first. isAuto carries the same answer to the PL2 slider.
                if (noMax == true)
                {
                    SL_powerlimit1.Minimum = (double)plis[1];

                    // A slider cannot show the marker, so a current value equal to it shows the
                    // PL1 default instead; a default of 28000 shows 28.
                    if (CPU_Cur_Value == plis[noMaxPosition])//noMax situation
                    {
                        SL_powerlimit1.Value = Pl1_Default / 1000;
                    }
                    else
                    {
                        SL_powerlimit1.Value = Convert.ToDouble(CPU_Cur_Value);
                    }

                }
                else
                {
                    SL_powerlimit1.Minimum = (double)plis[0];
                    SL_powerlimit1.Value = Convert.ToDouble(CPU_Cur_Value);
                }

                // The baseline is the slider value, so in the no-limit case it is the default
                // shown and not the marker.
                Active_PL1 = SL_powerlimit1.Value;
            }
            else
            {
                SP_powerlimitset.Children.Remove(SP_powerlimit_1);
            }


            // The time slider moves over positions, not values. It runs from 0 to one less than
            // the count of supported times. Its DataContext holds the list, so
            // SL_powerlimittime_ValueChanged can turn a position back into a time.
            if (TuningControls.Find(x => x.Id == 66) != null)
            {
                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 66).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 66).ActiveValue)
                    {
                        change_PLTime = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 66).ActiveValue;
                }
                plis = TuningControls.Find(x => x.Id == 66).SupportedValues;

                // The no-limit marker is dropped, so each slider position is a real time.
                List<Decimal> pli = new List<Decimal>();
                for (int i = 0; i < plis.Count; i++)
                {
                    if (plis[i] != decimal.MaxValue)
                    {
                        pli.Add(plis[i]);
                    }
                }


                SL_powerlimittime.DataContext = pli;
                SL_powerlimittime.Maximum = pli.Count - 1;

                // Finds the position of the current value; for a list of 1, 2, 4, 8 and a current
                // value of 4, the slider goes to 2 and the text shows 4. If the value is not in
                // the list, the slider, the text and Active_PLTime keep what they held.
                for (int i = 0; i < pli.Count; i++)
                {
                    if (pli[i] == CPU_Cur_Value)
                    {
                        SL_powerlimittime.Value = i;
                        powerlimittime_value.Text = pli[i].ToString();
                        Active_PLTime = SL_powerlimittime.Value;
                    }
                }

                // The end labels show the shortest and longest supported times, so the filtered
                // list must not be empty.
                L_time.Content = pli[0].ToString();
                H_time.Content = pli[pli.Count - 1].ToString();
            }
            else
            {
                SP_powerlimitset.Children.Remove(SP_powerlimit_time);
            }

            

            // The PL2 enable panel is removed on every fill, so PL2 shows as enabled whenever
            // control 49 exists.
            SP_PL2.Children.Remove(SP_powerlimit2_en);

            if (TuningControls.Find(x => x.Id == 49) != null)
            {
                Active_PL2_EN = true;
                BTN_PL2_EN.IsChecked = Active_PL2_EN;
                powerlimit2_value.Visibility = Visibility.Visible;

                // Without control 47 the PL2 default is used. Here the cast to decimal comes
                // before the division, so the fraction stays: 45500 gives 45.5.
                if (TuningControls.Find(x => x.Id == 47) != null)
                {
                    if (LoadDefault)
                    {
                        CPU_Cur_Value = (decimal)Pl2_Default / 1000;

                        if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 47).ActiveValue)
                        {
                            change_PL2 = true;
                        }
                    }
                    else
                    {
                        CPU_Cur_Value = TuningControls.Find(x => x.Id == 47).ActiveValue;
                    }
                }
                else
                {
                    CPU_Cur_Value = (decimal)Pl2_Default / 1000;
                }



                // PL2 reuses the PL1 scale, so the two sliders line up. The PL1 and PL2 handlers
                // compare them when they keep PL2 at or above PL1.
                SL_powerlimit2.TickFrequency = SL_powerlimit1.TickFrequency;
                SL_powerlimit2.SmallChange = SL_powerlimit1.SmallChange;
                SL_powerlimit2.Minimum = SL_powerlimit1.Minimum;
                SL_powerlimit2.Maximum = SL_powerlimit1.Maximum;

                // isAuto comes from the PL1 list, and a marker value for PL2 is shown as the PL2
                // default instead.
                if (isAuto)
                {
                    if (CPU_Cur_Value == decimal.MaxValue)
                    {
                        SL_powerlimit2.Value = (Pl2_Default / 1000);
                    }
                    else
                    {
                        SL_powerlimit2.Value = Convert.ToDouble(CPU_Cur_Value);
                    }
                }
                else
                {
                    SL_powerlimit2.Value = Convert.ToDouble(CPU_Cur_Value);
                }

                Active_PL2 = SL_powerlimit2.Value;
            }
            else
            {
                SP_powerlimitset.Children.Remove(SP_powerlimit_2);
            }


            // For the VR limit (control 102), the range runs from the second supported entry to
            // the last, with the step taken between the second and third.
            if (TuningControls.Find(x => x.Id == 102) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 102).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 102).ActiveValue)
                    {
                        change_VR = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 102).ActiveValue;
                }

                

                CPU_min_s = TuningControls.Find(x => x.Id == 102).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 102).GetMaxPossibleValue().ToString();

                plis = TuningControls.Find(x => x.Id == 102).SupportedValues;
                SL_VRlimit.TickFrequency = Convert.ToDouble(plis[2] - plis[1]);
                SL_VRlimit.SmallChange = SL_VRlimit.TickFrequency;
                SL_VRlimit.Minimum = Convert.ToDouble(plis[1]);
                SL_VRlimit.Maximum = Convert.ToDouble(plis[plis.Count - 1]);

                int plis_count = plis.Count();

                bool noMax = false;

                for (int t = 0; t < plis_count; t++)
                {
                    if (plis[t] == decimal.MaxValue)
                    {
                        noMax = true;
                    }
                }

                // If the list holds the marker, the auto check box is offered. A current marker
                // value checks the box, parks the slider at 0 and stores -1 in Active_VR, which
                // the VR handlers treat as auto. Checking the box also raises
                // check_VRAuto_Checked, which disables the slider grid.
                if (noMax == true)
                {
                    check_VRAuto.Visibility = Visibility.Visible;

                    if (CPU_Cur_Value == decimal.MaxValue)
                    {
                        check_VRAuto.IsChecked = true;
                        SL_VRlimit.Value = 0;
                        Active_VR = -1;
                    }
                    else
                    {
                        SL_VRlimit.Value = Convert.ToDouble(CPU_Cur_Value);
                        Active_VR = SL_VRlimit.Value;
                    }


                }
                else
                {
                    check_VRAuto.Visibility = Visibility.Hidden;
                    SL_VRlimit.Value = Convert.ToDouble(CPU_Cur_Value);
                    Active_VR = SL_VRlimit.Value;
                }
                

            }
            else
            {
                // Without control 102 the whole VR panel is removed.
                SP_CPUsetList.Children.Remove(SP_VRset);
            }



            // The eight ratio sliders map in order to controls 29, 30, 31, 32, 42, 43, 96 and 97,
            // and each follows the same pattern. The value comes from the default or the active
            // value, and the range from the control's minimum and maximum possible values. The
            // baseline goes in Active_R1 to Active_R8, and the panel is removed when the control
            // is absent.
            if (TuningControls.Find(x => x.Id == 29) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 29).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 29).ActiveValue)
                    {
                        change_R1 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 29).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 29).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 29).GetMaxPossibleValue().ToString();

                SL_ratio1.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio1.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio1.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R1 = SL_ratio1.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio1);
            }

            if (TuningControls.Find(x => x.Id == 30) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 30).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 30).ActiveValue)
                    {
                        change_R2 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 30).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 30).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 30).GetMaxPossibleValue().ToString();

                SL_ratio2.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio2.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio2.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R2 = SL_ratio2.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio2);
            }

            if (TuningControls.Find(x => x.Id == 31) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 31).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 31).ActiveValue)
                    {
                        change_R3 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 31).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 31).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 31).GetMaxPossibleValue().ToString();

                SL_ratio3.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio3.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio3.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R3 = SL_ratio3.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio3);
            }

            if (TuningControls.Find(x => x.Id == 32) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 32).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 32).ActiveValue)
                    {
                        change_R4 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 32).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 32).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 32).GetMaxPossibleValue().ToString();

                SL_ratio4.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio4.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio4.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R4 = SL_ratio4.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio4);
            }


            if (TuningControls.Find(x => x.Id == 42) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 42).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 42).ActiveValue)
                    {
                        change_R5 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 42).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 42).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 42).GetMaxPossibleValue().ToString();

                SL_ratio5.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio5.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio5.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R5 = SL_ratio5.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio5);
            }

            if (TuningControls.Find(x => x.Id == 43) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 43).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 43).ActiveValue)
                    {
                        change_R6 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 43).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 43).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 43).GetMaxPossibleValue().ToString();

                SL_ratio6.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio6.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio6.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R6 = SL_ratio6.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio6);
            }


            if (TuningControls.Find(x => x.Id == 96) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 96).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 96).ActiveValue)
                    {
                        change_R7 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 96).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 96).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 96).GetMaxPossibleValue().ToString();

                SL_ratio7.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio7.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio7.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R7 = SL_ratio7.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio7);
            }


            if (TuningControls.Find(x => x.Id == 97) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 97).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 97).ActiveValue)
                    {
                        change_R8 = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 97).ActiveValue;
                }
                CPU_min_s = TuningControls.Find(x => x.Id == 97).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 97).GetMaxPossibleValue().ToString();

                SL_ratio8.Minimum = Convert.ToDouble(CPU_min_s);
                SL_ratio8.Maximum = Convert.ToDouble(CPU_max_s);
                SL_ratio8.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_R8 = SL_ratio8.Value;
            }
            else
            {
                SP_ratioOverride.Children.Remove(SP_ratio8);
            }


            // The cache ratio follows the same pattern with control 76. Its panel is removed from
            // SP_CPUsetList rather than from the ratio list.
            if (TuningControls.Find(x => x.Id == 76) != null)
            {

                if (LoadDefault)
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 76).DefaultValue;

                    if (CPU_Cur_Value != TuningControls.Find(x => x.Id == 76).ActiveValue)
                    {
                        change_CR = true;
                    }
                }
                else
                {
                    CPU_Cur_Value = TuningControls.Find(x => x.Id == 76).ActiveValue;
                }

                CPU_min_s = TuningControls.Find(x => x.Id == 76).GetMinPossibleValue().ToString();
                CPU_max_s = TuningControls.Find(x => x.Id == 76).GetMaxPossibleValue().ToString();

                SL_Cratio.Minimum = Convert.ToDouble(CPU_min_s);
                SL_Cratio.Maximum = Convert.ToDouble(CPU_max_s);
                SL_Cratio.Value = Convert.ToDouble(CPU_Cur_Value);

                Active_CR = SL_Cratio.Value;
            }
            else
            {
                SP_CPUsetList.Children.Remove(SP_CacheRatio);
            }

            


            // With LoadDefault the voltage mode is always adaptive, and change_CPUVoltage is
            // forced on, so the save writes adaptive mode and the offset. Otherwise override mode
            // is chosen when control 88 is in the list.
            if (LoadDefault == true)
            {
                BTN_CPUAdaptive.IsChecked = true;
                Active_CPUVoltage_OverridMode = false;
                change_CPUVoltage = true;
                CPUAdaptive_value.Visibility = Visibility.Visible;
                CPUoverride_override_value.Visibility = Visibility.Hidden;
                CPUoverrid_offset_value.Visibility = Visibility.Hidden;
            }
            else
            { 
                if (TuningControls.Exists(x => x.Id == 88))
                {
                    BTN_CPUOverride.IsChecked = true;
                    Active_CPUVoltage_OverridMode = true;
                    CPUAdaptive_value.Visibility = Visibility.Hidden;
                    CPUoverride_override_value.Visibility = Visibility.Visible;
                    CPUoverrid_offset_value.Visibility = Visibility.Visible;
                }
                else
                {
                    BTN_CPUAdaptive.IsChecked = true;
                    Active_CPUVoltage_OverridMode = false;
                    CPUAdaptive_value.Visibility = Visibility.Visible;
                    CPUoverride_override_value.Visibility = Visibility.Hidden;
                    CPUoverrid_offset_value.Visibility = Visibility.Hidden;
                }
            }


            // Turns the 16-bit default into a signed offset: values above 32768 become 0 - (65535
            // - value), so 65486 gives -49, and smaller values are used as they are. Controls 34
            // and 2 are read below without a presence check, so both must be in TuningControls.
            if (LoadDefault == true)
            {
                if (VoltOffset_Default > 32768)
                {
                    CPU_Cur_Value = 0 - (decimal)(65535 - VoltOffset_Default);
                }
                else
                {
                    CPU_Cur_Value = VoltOffset_Default;
                }
            }
            else
            {
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 34).ActiveValue;
            }

            CPU_min_s = TuningControls.Find(x => x.Id == 34).GetMinPossibleValue().ToString();
            CPU_max_s = TuningControls.Find(x => x.Id == 34).GetMaxPossibleValue().ToString();
            plis = TuningControls.Find(x => x.Id == 34).SupportedValues;

            // The Minimum taken from the list is replaced on the next line by the control's
            // minimum possible value, and that second value is the one that stays.
            SL_CPUAdaptive.TickFrequency = Convert.ToDouble(plis[2] - plis[1]);
            SL_CPUAdaptive.SmallChange = SL_CPUAdaptive.TickFrequency;
            SL_CPUAdaptive.Minimum = Convert.ToDouble(plis[1]);
            SL_CPUAdaptive.Minimum = Convert.ToDouble(CPU_min_s);
            SL_CPUAdaptive.Maximum = Convert.ToDouble(CPU_max_s);
            SL_CPUAdaptive.Value = Convert.ToDouble(CPU_Cur_Value);

            // The override offset slider shares the adaptive slider's range and starting value,
            // and both baselines take the same value, so either mode starts out unchanged.
            SL_CPUoverrid_offset.Minimum = Convert.ToDouble(CPU_min_s);
            SL_CPUoverrid_offset.Maximum = Convert.ToDouble(CPU_max_s);
            SL_CPUoverrid_offset.Value = Convert.ToDouble(CPU_Cur_Value);

            Active_CPUoffset = Active_CPUoverrid_offset = Convert.ToDouble(CPU_Cur_Value);

            // The override voltage (control 2) defaults to 0. A 0 is shown as 1.25 on the slider,
            // but Active_CPUoverrid keeps the 0, so once SL_Init is true any slider value other
            // than 0 counts as a change.
            if (LoadDefault)
            {
                CPU_Cur_Value = 0;
            }
            else
            {
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 2).ActiveValue;
            }

            CPU_min_s = TuningControls.Find(x => x.Id == 2).GetMinPossibleValue().ToString();
            CPU_max_s = TuningControls.Find(x => x.Id == 2).GetMaxPossibleValue().ToString();
            plis = TuningControls.Find(x => x.Id == 2).SupportedValues;

            SL_CPUoverride_override.TickFrequency = Convert.ToDouble(plis[2] - plis[1]);
            SL_CPUoverride_override.SmallChange = SL_CPUoverride_override.TickFrequency;
            SL_CPUoverride_override.Minimum = Convert.ToDouble(plis[1]);
            SL_CPUoverride_override.Maximum = Convert.ToDouble(CPU_max_s);

            Active_CPUoverrid = Convert.ToDouble(CPU_Cur_Value);
            if (CPU_Cur_Value == 0)
            {
                SL_CPUoverride_override.Value = 1.25;
            }
            else
            {
                SL_CPUoverride_override.Value =  Convert.ToDouble(CPU_Cur_Value);
            }
            

            // ReadOEM runs last, so its ratio cap overrides the ratio maximums set above.
            ReadOEM();


            

        }

        /// <summary>
        /// Reads the PL1, PL2 and voltage offset defaults from the byte block that the GetXMP WMI
        /// method returns in Data.bytes. Each value is little-endian: PL1 is in bytes 8 to 11, PL2
        /// in 12 to 15, and the offset in 176 and 177. For example, bytes 8 to 11 of B0 6D 00 00
        /// hex give 28080, shown as 28. Any exception is swallowed, and the fields stay 0.
        /// </summary>
        private void GetPL1PL2_Default()
        {
            try
            {
                ManagementObject DCharacter = new ManagementObject(@"\\.\root\WMI", "GARNELIA_GET.InstanceName='ACPI\\PNP0C14\\0_0'", null);
                ManagementBaseObject retrieve = DCharacter.InvokeMethod("GetXMP", null, null);
                ManagementBaseObject getvalue = (ManagementBaseObject)retrieve["Data"];

                var bytes = (byte[])getvalue.GetPropertyValue("bytes");

                Pl1_Default = ((uint)bytes[11] << 24) + ((uint)bytes[10] << 16) + ((uint)bytes[9] << 8) + (uint)bytes[8];
                Pl2_Default = ((uint)bytes[15] << 24) + ((uint)bytes[14] << 16) + ((uint)bytes[13] << 8) + (uint)bytes[12];
                VoltOffset_Default = ((uint)bytes[177] << 8) + (uint)bytes[176];
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Fills the memory page: the active profile from control 64, the reference clock and ratio
        /// lists from controls 73 and 19, and the voltages and four timing sets from the GetXMP
        /// byte block. Profile 0's timings fill read-only texts, profile 1's fill the editable
        /// custom boxes, and profiles 2 and 3 fill the XMP texts. A ManagementException shows a
        /// message and leaves the rest unfilled.
        /// </summary>
        private void UpdateMemorySetUI()
        {
            Decimal CPU_Cur_Value;
            List<Decimal> plis = new List<Decimal>();

            if (TuningControls.Exists(x => x.Id == 7))
            {
                plis = TuningControls.Find(x => x.Id == 7).SupportedValues;
                box_tCL2.ItemsSource = plis;
            }

            // Four zeroed entries, one per profile, which the loop below fills by index.
            myMemoryData.Memory_XMP_Profile = new XMP[4];

            if (TuningControls.Exists(x => x.Id == 64))
            {
                String get_INI = TuningControls.Find(x => x.Id == 64).ActiveValue.ToString();

                // The index is kept in Active_profile, so BTN_DIMMprofile can tell a changed
                // choice from the saved one.
                Active_profile = Convert.ToInt16(get_INI);

                // Only the custom profile keeps the reference clock panel and shows the reset
                // button; the other profiles remove the panel.
                if (get_INI == "0")
                {
                    profile_defult.IsChecked = true;
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                }
                else if (get_INI == "1")
                {
                    profile_custom.IsChecked = true;
                    BTN_reset.Visibility = Visibility.Visible;
                }
                else if (get_INI == "2")
                {
                    profile_XMP1.IsChecked = true;
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                }
                else if (get_INI == "3")
                {
                    profile_XMP2.IsChecked = true;
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                }

            }

            if (TuningControls.Exists(x => x.Id == 73))
            {
                plis = TuningControls.Find(x => x.Id == 73).SupportedValues;
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 73).ActiveValue;


                box_reference.ItemsSource = plis;
                box_reference.Text = CPU_Cur_Value.ToString();
            }

            if (TuningControls.Exists(x => x.Id == 19))
            {
                ratio_SupportList = TuningControls.Find(x => x.Id == 19).SupportedValues;
                int ratio_reference_index = 0;
                int ratio_reference_count = 0;

                // The offered ratios depend on the reference clock: for "1.00" they are the
                // entries from 14 to 31, and otherwise from 8 to 20, with both ends included. With
                // a list of 8, 9, ..., 31 and "1.00", IndexOf(14) is 6 and the count is 23 - 6 + 1
                // = 18. Both end values must be in the list, and box_reference_SelectionChanged
                // uses the same ranges.
                if (box_reference.Text == "1.00")
                {
                    ratio_reference_index = ratio_SupportList.IndexOf(14);
                    ratio_reference_count = ratio_SupportList.IndexOf(31) - ratio_SupportList.IndexOf(14) + 1;
                }
                else
                {
                    ratio_reference_index = ratio_SupportList.IndexOf(8);
                    ratio_reference_count = ratio_SupportList.IndexOf(20) - ratio_SupportList.IndexOf(8) + 1;
                }

                box_ratio.ItemsSource = ratio_SupportList.GetRange(ratio_reference_index, ratio_reference_count);
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 19).ActiveValue;
                box_ratio.Text = CPU_Cur_Value.ToString();
            }

            try
            {
                ManagementObject DCharacter = new ManagementObject(@"\\.\root\WMI", "GARNELIA_GET.InstanceName='ACPI\\PNP0C14\\0_0'", null);
                ManagementBaseObject retrieve = DCharacter.InvokeMethod("GetXMP", null, null);
                ManagementBaseObject getvalue = (ManagementBaseObject)retrieve["Data"];

                var bytes = (byte[])getvalue.GetPropertyValue("bytes");

                // The block is read with this layout: the version in bytes 0 and 1; the voltage
                // unit, current voltage and default voltage in bytes 16 to 21; and twelve
                // supported voltages in bytes 22 to 45. Every field is little-endian.
                myMemoryData.version = (ushort)((bytes[1] << 8) + bytes[0]);


                myMemoryData.Voltage_Uint = (ushort)((bytes[17] << 8) + bytes[16]);
                myMemoryData.Memory_Current_Voltage = (ushort)((bytes[19] << 8) + bytes[18]);
                myMemoryData.Memory_Default_Voltage = (ushort)((bytes[21] << 8) + bytes[20]);


                int count = 0;
                List<UInt16> MemoryVoltages = new List<ushort>();

                // Zero entries are skipped, so the list holds only the voltages offered.
                for (int i = 22; i < 46; i = i + 2)
                {
                    UInt16 get_Voltage = (UInt16)((bytes[i + 1] << 8) + bytes[i]);

                    if (get_Voltage != 0)
                    {
                        MemoryVoltages.Add(get_Voltage);
                        count++;
                    }

                }


                box_tV2.ItemsSource = MemoryVoltages;

                // The voltage set panel is removed once the block is read. The voltages of the
                // four profiles below are shown in t_V1, box_tV2, t_V3 and t_V4.
                if (SP_Memory.Children.Contains(SP_Memory_voltageSet))
                {
                    SP_Memory.Children.Remove(SP_Memory_voltageSet);
                }

                uint get_V;

                // Each profile's voltage sits 32 bytes after the previous one, at 70, 102, 134 and
                // 166, and a 0 is shown as 1200.
                get_V = (UInt16)((bytes[71] << 8) + bytes[70]);
                if (get_V == 0)
                {
                    get_V = 1200;
                }
                t_V1.Text = get_V.ToString();

                get_V = (UInt16)((bytes[103] << 8) + bytes[102]);
                if (get_V == 0)
                {
                    get_V = 1200;
                }
                box_tV2.Text = get_V.ToString();

                get_V = (UInt16)((bytes[135] << 8) + bytes[134]);
                if (get_V == 0)
                {
                    get_V = 1200;
                }
                t_V3.Text = get_V.ToString();

                get_V = (UInt16)((bytes[167] << 8) + bytes[166]);
                if (get_V == 0)
                {
                    get_V = 1200;
                }
                t_V4.Text = get_V.ToString();


                // These are the start offsets of the four timing sets, 32 bytes apart. Each set
                // holds eleven little-endian 16-bit fields in the order of the XMP struct, which
                // are stored into UInt32 fields. tCWL, tREFI and tWR are stored but not shown.
                int[] ss = new int[] { 48, 80, 112, 144 };


                for (int i = 0; i < 4; i++)
                {
                    int j = ss[i];

                    myMemoryData.Memory_XMP_Profile[i].tCL = (ushort)((bytes[j + 1] << 8) + bytes[j]);
                    myMemoryData.Memory_XMP_Profile[i].tRCD_tRP = (ushort)((bytes[j + 3] << 8) + bytes[j + 2]);
                    myMemoryData.Memory_XMP_Profile[i].tRAS = (ushort)((bytes[j + 5] << 8) + bytes[j + 4]);
                    myMemoryData.Memory_XMP_Profile[i].tCWL = (ushort)((bytes[j + 7] << 8) + bytes[j + 6]);
                    myMemoryData.Memory_XMP_Profile[i].tFAW = (ushort)((bytes[j + 9] << 8) + bytes[j + 8]);
                    myMemoryData.Memory_XMP_Profile[i].tREFI = (ushort)((bytes[j + 11] << 8) + bytes[j + 10]);
                    myMemoryData.Memory_XMP_Profile[i].tRFC = (ushort)((bytes[j + 13] << 8) + bytes[j + 12]);
                    myMemoryData.Memory_XMP_Profile[i].tRRD = (ushort)((bytes[j + 15] << 8) + bytes[j + 14]);
                    myMemoryData.Memory_XMP_Profile[i].tRTP = (ushort)((bytes[j + 17] << 8) + bytes[j + 16]);
                    myMemoryData.Memory_XMP_Profile[i].tWR = (ushort)((bytes[j + 19] << 8) + bytes[j + 18]);
                    myMemoryData.Memory_XMP_Profile[i].tWTR = (ushort)((bytes[j + 21] << 8) + bytes[j + 20]);


                    if (i == 0)
                    {
                        t_tCL1.Text = myMemoryData.Memory_XMP_Profile[i].tCL.ToString();
                        t_tRCD1.Text = myMemoryData.Memory_XMP_Profile[i].tRCD_tRP.ToString();
                        t_tRas1.Text = myMemoryData.Memory_XMP_Profile[i].tRAS.ToString();
                        t_tFAW1.Text = myMemoryData.Memory_XMP_Profile[i].tFAW.ToString();
                        t_tRFC1.Text = myMemoryData.Memory_XMP_Profile[i].tRFC.ToString();
                        t_tRRD1.Text = myMemoryData.Memory_XMP_Profile[i].tRRD.ToString();
                        t_tRTP1.Text = myMemoryData.Memory_XMP_Profile[i].tRTP.ToString();
                        t_tWTR1.Text = myMemoryData.Memory_XMP_Profile[i].tWTR.ToString();
                    }
                    else if (i == 1)
                    {

                        // Each custom box takes its choices from the matching tuning control and
                        // then its value from profile 1. If a control is missing, the box keeps
                        // whatever list it had.
                        if (TuningControls.Exists(y => y.Id == 7))
                        {
                            box_tCL2.ItemsSource = TuningControls.Find(y => y.Id == 7).SupportedValues;
                        }
                        box_tCL2.Text = myMemoryData.Memory_XMP_Profile[i].tCL.ToString();
                        if (TuningControls.Exists(y => y.Id == 8))
                        {
                            box_tRCD2.ItemsSource = TuningControls.Find(y => y.Id == 8).SupportedValues;
                        }
                        box_tRCD2.Text = myMemoryData.Memory_XMP_Profile[i].tRCD_tRP.ToString();
                        if (TuningControls.Exists(y => y.Id == 10))
                        {
                            box_tRas2.ItemsSource = TuningControls.Find(y => y.Id == 10).SupportedValues;
                        }
                        box_tRas2.Text = myMemoryData.Memory_XMP_Profile[i].tRAS.ToString();
                        if (TuningControls.Exists(y => y.Id == 40))
                        {
                            box_tFAW2.ItemsSource = TuningControls.Find(y => y.Id == 40).SupportedValues;
                        }
                        box_tFAW2.Text = myMemoryData.Memory_XMP_Profile[i].tFAW.ToString();

                        if (TuningControls.Exists(y => y.Id == 21))
                        {
                            box_tRFC2.ItemsSource = TuningControls.Find(y => y.Id == 21).SupportedValues;
                        }
                        box_tRFC2.Text = myMemoryData.Memory_XMP_Profile[i].tRFC.ToString();
                        if (TuningControls.Exists(y => y.Id == 22))
                        {
                            box_tRRD2.ItemsSource = TuningControls.Find(y => y.Id == 22).SupportedValues;
                        }
                        box_tRRD2.Text = myMemoryData.Memory_XMP_Profile[i].tRRD.ToString();
                        if (TuningControls.Exists(y => y.Id == 25))
                        {
                            box_tRTP2.ItemsSource = TuningControls.Find(y => y.Id == 25).SupportedValues;
                        }
                        box_tRTP2.Text = myMemoryData.Memory_XMP_Profile[i].tRTP.ToString();
                        if (TuningControls.Exists(y => y.Id == 23))
                        {
                            box_tWTR2.ItemsSource = TuningControls.Find(y => y.Id == 23).SupportedValues;
                        }
                        box_tWTR2.Text = myMemoryData.Memory_XMP_Profile[i].tWTR.ToString();


                    }
                    else if (i == 2)
                    {
                        t_tCL3.Text = myMemoryData.Memory_XMP_Profile[i].tCL.ToString();
                        // A tCL of 0 marks an empty XMP profile, so its radio button and text
                        // block are hidden.
                        if (t_tCL3.Text == "0")
                        {
                            profile_XMP1.Visibility = Visibility.Hidden;
                            SP_t_xpm1.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            profile_XMP1.Visibility = Visibility.Visible;
                            SP_t_xpm1.Visibility = Visibility.Visible;
                            t_tRCD3.Text = myMemoryData.Memory_XMP_Profile[i].tRCD_tRP.ToString();
                            t_tRas3.Text = myMemoryData.Memory_XMP_Profile[i].tRAS.ToString();
                            t_tFAW3.Text = myMemoryData.Memory_XMP_Profile[i].tFAW.ToString();
                            t_tRFC3.Text = myMemoryData.Memory_XMP_Profile[i].tRFC.ToString();
                            t_tRRD3.Text = myMemoryData.Memory_XMP_Profile[i].tRRD.ToString();
                            t_tRTP3.Text = myMemoryData.Memory_XMP_Profile[i].tRTP.ToString();
                            t_tWTR3.Text = myMemoryData.Memory_XMP_Profile[i].tWTR.ToString();
                        }
                    }
                    else if (i == 3)
                    {
                        t_tCL4.Text = myMemoryData.Memory_XMP_Profile[i].tCL.ToString();
                        if (t_tCL4.Text == "0")
                        {
                            profile_XMP2.Visibility = Visibility.Hidden;
                            SP_t_xpm2.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            profile_XMP2.Visibility = Visibility.Visible;
                            SP_t_xpm2.Visibility = Visibility.Visible;
                            t_tRCD4.Text = myMemoryData.Memory_XMP_Profile[i].tRCD_tRP.ToString();
                            t_tRas4.Text = myMemoryData.Memory_XMP_Profile[i].tRAS.ToString();
                            t_tFAW4.Text = myMemoryData.Memory_XMP_Profile[i].tFAW.ToString();
                            t_tRFC4.Text = myMemoryData.Memory_XMP_Profile[i].tRFC.ToString();
                            t_tRRD4.Text = myMemoryData.Memory_XMP_Profile[i].tRRD.ToString();
                            t_tRTP4.Text = myMemoryData.Memory_XMP_Profile[i].tRTP.ToString();
                            t_tWTR4.Text = myMemoryData.Memory_XMP_Profile[i].tWTR.ToString();
                        }
                    }

                }
            }
            catch (ManagementException err)
            {
                MessageBox.Show("An error occurred while trying to execute the WMI method: " + err.Message);
            }
        }

        /// <summary>
        /// Parsed view of the GetXMP block. WriteWMI_package2 reads version and skips its write
        /// when it is 1.
        /// </summary>
        public struct MemoryData
        {
            public UInt16 version;//2 byte

            public UInt16 Voltage_Uint;//2 byte
            public UInt16 Memory_Current_Voltage;//2 byte
            public UInt16 Memory_Default_Voltage;//2 byte
            public UInt16[] Memory_Voltage_Support_Value;

            public XMP[] Memory_XMP_Profile;
        }

        /// <summary>
        /// One timing set; the block stores each of these fields in 16 bits.
        /// </summary>
        public struct XMP
        {
            public UInt32 tCL;
            public UInt32 tRCD_tRP;
            public UInt32 tRAS;
            public UInt32 tCWL;
            public UInt32 tFAW;
            public UInt32 tREFI;
            public UInt32 tRFC;
            public UInt32 tRRD;
            public UInt32 tRTP;
            public UInt32 tWR;
            public UInt32 tWTR;

        }

        /// <summary>
        /// Loads defaults into the custom profile. Timings and voltage are copied from the profile
        /// 0 texts, and the reference clock and ratio take the default values of controls 73 and
        /// 19. A missing control 73 leaves the reference at 0.
        /// </summary>
        private void profile_custom_LoadDefault()
        {
            box_tCL2.Text = t_tCL1.Text;
            box_tRCD2.Text = t_tRCD1.Text;
            box_tRas2.Text = t_tRas1.Text;
            box_tFAW2.Text = t_tFAW1.Text;
            box_tRFC2.Text = t_tRFC1.Text;
            box_tRRD2.Text = t_tRRD1.Text;
            box_tRTP2.Text = t_tRTP1.Text;
            box_tWTR2.Text = t_tWTR1.Text;

            box_tV2.Text = t_V1.Text;


            Decimal CPU_Cur_Value;
            CPU_Cur_Value = new decimal();

            if (TuningControls.Exists(x => x.Id == 73))
            {
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 73).DefaultValue;
            }
            box_reference.Text = CPU_Cur_Value.ToString();

            if (TuningControls.Exists(x => x.Id == 19))
            {
                CPU_Cur_Value = TuningControls.Find(x => x.Id == 19).DefaultValue;
            }
            box_ratio.Text = CPU_Cur_Value.ToString();


        }


        /// <summary>
        /// Sends icon state 3 when any turbo ratio is above its default or the memory profile is
        /// not the default one, and 2 otherwise. It reads TuningControls as the list stands when it
        /// is called.
        /// </summary>
        private void Check_OC_ON_OFF()
        {
            if (Check_CPURatio_OCstatus()|| profile_defult.IsChecked == false)
            {
                SetWMI.UpdateCPUOCIcon(3);
            }
            else
            {
                SetWMI.UpdateCPUOCIcon(2);
            }
        }

        /// <summary>
        /// Returns true if any of the eight ratio controls 29, 30, 31, 32, 42, 43, 96 and 97 has an
        /// active value above its default, such as an active 48 against a default 45. Equal or
        /// lower values, missing controls and the cache ratio do not count.
        /// </summary>
        private bool Check_CPURatio_OCstatus()
        {

            bool get_OC_ON = false;

            if (TuningControls.Find(x => x.Id == 29) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 29).DefaultValue;

                if (TuningControls.Find(x => x.Id == 29).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }

            if (TuningControls.Find(x => x.Id == 30) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 30).DefaultValue;

                if (TuningControls.Find(x => x.Id == 30).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }
            if (TuningControls.Find(x => x.Id == 31) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 31).DefaultValue;

                if (TuningControls.Find(x => x.Id == 31).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }
            if (TuningControls.Find(x => x.Id == 32) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 32).DefaultValue;

                if (TuningControls.Find(x => x.Id == 32).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }

            if (TuningControls.Find(x => x.Id == 42) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 42).DefaultValue;

                if (TuningControls.Find(x => x.Id == 42).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }

            if (TuningControls.Find(x => x.Id == 43) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 43).DefaultValue;

                if (TuningControls.Find(x => x.Id == 43).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }
            if (TuningControls.Find(x => x.Id == 96) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 96).DefaultValue;

                if (TuningControls.Find(x => x.Id == 96).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }
            if (TuningControls.Find(x => x.Id == 97) != null)
            {
                decimal CPU_deviceDefault = TuningControls.Find(x => x.Id == 97).DefaultValue;

                if (TuningControls.Find(x => x.Id == 97).ActiveValue > CPU_deviceDefault)
                {
                    get_OC_ON = true;
                }

            }





            return get_OC_ON;
        }
        #region GetMemoryInfo 記憶體資訊

        /// <summary>
        /// Summary of the installed memory modules, filled by GetMemoryInfo.
        /// </summary>
        public struct GarneliaMemory
        {
            public UInt64 Capacity;
            public string Manufacturer;
            public string SerialNumber;
            public string ConfiguredClockSpeed;
            public String PartNumber;
            public int Speed;
        };

        /// <summary>
        /// Sums module capacity from Win32_PhysicalMemory and keeps the highest speed, counting
        /// only modules whose FormFactor is 12. Two 8 GB modules give 16384 MB, shown as "16" after
        /// dividing by 1024 and formatting with at most two decimals. Any error stops the scan
        /// silently and keeps what was summed so far.
        /// </summary>
        private void GetMemoryInfo()
        {

            UInt64 capacity = 0;
            // Speed is reset, so the comparison below finds the highest module speed.
            MyGarneliaMemory.Speed = 0;

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PhysicalMemory");

                foreach (ManagementObject share in searcher.Get())
                {
                    if ((UInt16)share["FormFactor"] == 12)
                    {
                        // Capacity comes in bytes and is divided down to MB before it is summed.
                        UInt64 cap = (UInt64)share["Capacity"];
                        cap /= 1024 * 1024;

                        capacity = capacity + cap;

                        MyGarneliaMemory.Manufacturer = (string)share["Manufacturer"];
                        int speed = Convert.ToInt32(share["Speed"].ToString());

                        if (speed >= MyGarneliaMemory.Speed)
                        {
                            MyGarneliaMemory.Speed = speed;
                        }

                    }


                }

            }
            catch
            {

            }

            MyGarneliaMemory.Capacity = capacity;
            memory_size.Text = Math.Round(((double)capacity / 1024), 2).ToString("#0.##");

        }

        #endregion

        #region CPU Count 

        /// <summary>
        /// Read-only counter for total processor time. Its first NextValue returns 0, so the first
        /// CPU use shown is 0.
        /// </summary>
        private void InitialiseCPUCounter()
        {
            cpuCounter = new PerformanceCounter(
                "Processor",
                "% Processor Time",
                "_Total",
                true
            );
        }

        /// <summary>
        /// Read-only counter of available memory in MB, which Read_timer_Tick subtracts from the
        /// module capacity.
        /// </summary>
        private void InitializeRAMCounter()
        {
            ramCounter = new PerformanceCounter(
                "Memory",
                "Available MBytes",
                true
            );
        }

        #endregion

        #region ReadOEM() restrict OC range

        /// <summary>
        /// Applies an optional custom.ini next to the executable. In its Support section, a key set
        /// to "0" hides a panel. CRO hides the cache ratio and ties it to the first ratio, PL the
        /// power limits, CPUV the voltage, VR the VR limit and DIMMcustom the custom memory
        /// profile. Missing keys read as "null" and change nothing. The RATIO section then caps
        /// ratio sliders 1 to 4 for CPUs whose name contains a key.
        /// </summary>
        private void ReadOEM()
        {

            String mydoc = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\custom.ini";

            if (!File.Exists(mydoc))
            {
                return;
            }


            StringBuilder temp = new StringBuilder(255);
            string sh = "null";
            string temp1 = "null";
            int i = 255;
            string section = "Support";

            // The same StringBuilder is reused, and each call overwrites it.
            GetPrivateProfileString(section, "CRO", sh, temp, i, mydoc);
            temp1 = temp.ToString();

            if (temp1 == "0")
            {
                Sync_CacheRatio = true;
                SP_CacheRatio.Visibility = Visibility.Collapsed;
            }

            GetPrivateProfileString(section, "PL", sh, temp, i, mydoc);
            temp1 = temp.ToString();

            if (temp1 == "0")
            {
                SP_powerlimitset.Visibility = Visibility.Collapsed;
            }

            GetPrivateProfileString(section, "CPUV", sh, temp, i, mydoc);
            temp1 = temp.ToString();

            if (temp1 == "0")
            {
                SP_CPUVoltageSet.Visibility = Visibility.Collapsed;
            }

            GetPrivateProfileString(section, "VR", sh, temp, i, mydoc);
            temp1 = temp.ToString();

            if (temp1 == "0")
            {
                SP_VRset.Visibility = Visibility.Collapsed;
            }


            GetPrivateProfileString(section, "DIMMcustom", sh, temp, i, mydoc);
            temp1 = temp.ToString();

            if (temp1 == "0")
            {
                SP_P_Custom.Visibility = Visibility.Collapsed;
                box_reference.Visibility = Visibility.Collapsed;
                SP_t_custom.Visibility = Visibility.Collapsed;
            }


            //Ratio restrict 
            byte[] buff = new byte[65534];
            section = "RATIO";

            // The size is given in characters, so the buffer holds 32767 UTF-16 characters, the
            // largest section the call returns.
            GetPrivateProfileSection(section, buff, buff.Length / 2, mydoc);

            // The section comes back as key=value strings separated by null characters. Trimming
            // the trailing nulls and splitting gives one entry per pair, and an empty section
            // gives a single empty string.
            string[] s = Encoding.Unicode.GetString(buff).Trim('\0').Split('\0');

            if (s.Length == 0)
            {
                return;
            }
            else if (s.Length == 1 && s[0] == "")
            {
                return;
            }
            else
            {
                // Only the key part before '=' is kept, so every entry must contain an '='.
                List<string> ss = new List<string>();
                foreach (string st in s)
                {
                    ss.Add(st.Substring(0, st.IndexOf("=")));
                }

                
                string b = CPU_name.Content.ToString().ToUpper();//12th Gen Intel? Core? i5-12600H Processor
                
                foreach (string s1 in ss)
                {
                    // A key matches by containment in the upper-cased CPU name, so a key "abc"
                    // matches any name containing ABC. The value is then fetched again by the
                    // key's name.
                    if (b.Contains(s1.ToUpper()))
                    {
                        GetPrivateProfileString(section, s1, sh, temp, i, mydoc);
                        temp1 = temp.ToString();

                        if (temp1 != "null" && temp1 != "0")
                        {
                            int value = 0;

                            // A cap above the current first-ratio maximum ends the method, so
                            // later keys are not checked. Otherwise ratios 1 to 4 are capped; a
                            // maximum of 50 and a value of 45 makes 45 the top of all four. Ratios
                            // 5 to 8 are left as they are.
                            if (int.TryParse(temp1, out value))
                            {
                                if (value > SL_ratio1.Maximum)
                                {
                                    return;
                                }
                                else
                                {
                                    SL_ratio1.Maximum = value;
                                    SL_ratio2.Maximum = value;
                                    SL_ratio3.Maximum = value;
                                    SL_ratio4.Maximum = value;
                                }
                            }
                        }

                        

                    }

                }

            }
        }

        #endregion

        #region Multi Language

        /// <summary>
        /// Picks a section of oclanguage.ini from the current culture and loads the AC warning text
        /// and the quit and save button labels from it. The checks run in order and test
        /// containment, so the first match wins: de-ch becomes de, and en-gb becomes en-US. A
        /// culture that matches none falls back to en-US. A key missing from the file gives the
        /// text "null".
        /// </summary>
        private void LoadMultiLang()
        {
            StringBuilder temp = new StringBuilder(255);
            string sh = "null";
            int i = 255;
            string mydoc = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

            string CultureName = System.Globalization.CultureInfo.CurrentCulture.Name.ToLower();

            try
            {

                if (CultureName.Contains("en-"))
                    CultureName = "en-US";
                else if (CultureName.Contains("es"))
                    CultureName = "es";
                else if (CultureName.Contains("de"))
                    CultureName = "de";
                else if (CultureName.Contains("it"))
                    CultureName = "it";
                else if (CultureName.Contains("ja"))
                    CultureName = "ja";
                else if (CultureName.Contains("ko"))
                    CultureName = "ko";
                else if (CultureName.Contains("zh-cn"))
                    CultureName = "zh-cn";
                else if (CultureName.Contains("zh-tw"))
                    CultureName = "zh-tw";
                else if (CultureName.Contains("fr-fr"))
                    CultureName = "fr-fr";
                else if (CultureName.Contains("fr-ca"))
                    CultureName = "fr-ca";
                else if (CultureName.Contains("pt-br"))
                    CultureName = "pt-br";
                else if (CultureName.Contains("pt-pt"))
                    CultureName = "pt-pt";
                else if (CultureName.Contains("tr-tr"))
                    CultureName = "tr-tr";
                else if (CultureName.Contains("th-th"))
                    CultureName = "th-th";
                else if (CultureName.Contains("vi-vn"))
                    CultureName = "vi-vn";

                else if (CultureName.Contains("ru"))
                    CultureName = "ru";
                else
                    CultureName = "en-US";


                // All three reads use the same section, and the file path is the executable's
                // folder plus oclanguage.ini.
                GetPrivateProfileString(CultureName, "warning_tag", sh, temp, i, mydoc + @"\oclanguage.ini");
                warning_tag = temp.ToString();
                GetPrivateProfileString(CultureName, "BTN_quit", sh, temp, i, mydoc + @"\oclanguage.ini");
                BTN_quit.Content = temp.ToString();
                GetPrivateProfileString(CultureName, "BTN_save", sh, temp, i, mydoc + @"\oclanguage.ini");
                BTN_save.Content = temp.ToString();




            }
            catch
            {

            }


            
        }

        #endregion

        #region Read WinInit.ini

        /// <summary>
        /// Reads one key from an ini file into retStr and returns the number of characters copied.
        /// def is returned when the key or the file is missing, and bufferSize counts characters.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retStr,
            int bufferSize,
            string filePath);

        /// <summary>
        /// Reads a whole ini section as null-separated key=value strings into a raw byte buffer,
        /// which ReadOEM decodes as UTF-16.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileSection
        (
        String lpAppName,
        Byte[] lpszReturnBuffer,
        int bufferSize,
        String filePath
        );


        #endregion

        #region Fit window size 
        /// <summary>
        /// Scales the window to half its designed size on a 1920 by 1080 screen, and proportionally
        /// on other screens. On a screen 2560 wide, rateW is 0.75, so a designed width of 1600
        /// becomes 1600 / 0.75 / 2 = 1066.7.
        /// </summary>
        private void FitWindowSize()
        {
            double srcWidth = SystemParameters.PrimaryScreenWidth;
            double srcHeight = SystemParameters.PrimaryScreenHeight;
            rateW = 1920 / (float)srcWidth;
            rateH = 1080 / (float)srcHeight;

            this.Width = _dbRawWidth / rateW / 2;
            this.Height = _dbRawHeight / rateH / 2;

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.InvalidateVisual();
        }

        #endregion

        #region Read value

        #region variable observer

        /// <summary>
        /// Runs the gauges on a ten-tick cycle. When timer_count is 0 or 11, it reads the sensors,
        /// sets new gauge targets and resets the count to 1. The increment at the end makes the
        /// count 2, so the ticks at counts 2 to 10 animate, and the next read comes at 11, one
        /// second later. The animation ticks also set the save button's state.
        /// </summary>
        private void Read_timer_Tick(object sender, EventArgs e)
        {
            if (timer_count == 11 || timer_count == 0)
            {
                timer_count = 1;

                //CPU
                decimal get_cpu_freq = Convert.ToDecimal(monitor.GetMonitorValue(5));
                String get_cpu_freq_s = Math.Round(get_cpu_freq, 2).ToString("#0.###");
                freq_new = (int)(Convert.ToDouble(get_cpu_freq_s) * 1000);
                if (Convert.ToInt16(GPU_freq_v.Content) != freq_new)
                {
                    updateFreqUI = true;
                    // Update_freq_ui takes its start angle from the arc, not from the label, so it
                    // can run before the label changes.
                    Update_freq_ui(freq_new);
                    GPU_freq_v.Content = freq_new;
                }

                

                // The CPU voltage is shown with up to four decimals on every read.
                decimal get_cpu_voltage = Convert.ToDecimal(monitor.GetMonitorValue(2768240644));


                cpu_voltage_v.Text = Math.Round(get_cpu_voltage, 4).ToString("#0.#####");

                // The temperature is read only when timer_temp passes 5, which is every sixth read
                // cycle.
                if (timer_temp > 5)
                {
                    timer_temp = 0;
                    decimal get_cpu_temp = Convert.ToDecimal(monitor.GetMonitorValue(2701131777));
                    String get_cpu_temp_s = Math.Round(get_cpu_temp, 0).ToString("#0.####");
                    Temp_new = Convert.ToInt16(get_cpu_temp_s);
                    if (Convert.ToInt16(Temp_v.Content) != Temp_new)
                    {
                        updateTempUI = true;
                        Temp_v.Content = Temp_new.ToString();
                        Update_Temp_ui(Temp_new);

                    }
                }
                timer_temp++;


                #region CPU Count

                // The processor time in whole percent is shown as text and on the usage bar.
                String get_cpu_count = Convert.ToInt32(cpuCounter.NextValue()).ToString();

                cpu_utilization_v.Text = get_cpu_count;
                cpu_usage_bar.Value = Convert.ToInt16(get_cpu_count);



                #endregion


                #region DDR


                // Memory frequency is rounded to a whole number. The label shows the reading, but
                // the gauge target is capped at MemoryFreqFull: with a full scale of 4800, a
                // reading of 4801 shows 4801 while the arc stops at full.
                decimal get_ddr_freq = Convert.ToDecimal(monitor.GetMonitorValue(17));
                String get_ddr_freq_s = Math.Round(get_ddr_freq, 0).ToString("#0.###");
                freq_M_new = (int)Convert.ToDouble(get_ddr_freq_s);

                if (Convert.ToInt16(memory_freq_v.Content) != freq_M_new)
                {
                    updateMemoryFreqUI = true;
                    memory_freq_v.Content = freq_M_new;

                    if (MemoryFreqFull < freq_M_new)
                    {
                        freq_M_new = MemoryFreqFull;
                    }

                    Update_Memoryfreq_ui(freq_M_new);
                }

                



                #endregion

                #region memory utilization
                // Capacity is in MB, and the counter reports available MB, so the difference is
                // the memory in use in MB. For example, 16384 total with 6144 free gives 10240 MB
                // in use, shown as 10 GB and 62% after integer division.
                // If no module was counted, Capacity is 0 and the memory in use is not shown.
                if (MyGarneliaMemory.Capacity > 0)
                {
                    ulong get_in_use = MyGarneliaMemory.Capacity - (ulong)ramCounter.NextValue();

                    mem_InUse_bar.Maximum = Math.Round((double)MyGarneliaMemory.Capacity / 1024, 2);
                    mem_InUse_bar.Value = Math.Round((double)get_in_use / 1024, 2);
                    int get_inuse_per = (int)(100 * get_in_use / MyGarneliaMemory.Capacity);
                    String get_inuse_perS = get_inuse_per.ToString();

                    memory_utilization_v.Text = get_inuse_perS;
                    mem_usage_bar.Value = get_inuse_per;
                }


                #endregion
            }
            else
            {
                #region CPU-UI step
                // Each animation tick moves the arc a tenth of the way from angle_old to
                // angle_new, and at count 10 it snaps to the target and stops. From -127 to 33 the
                // step is 16. After the eight ticks at counts 2 to 9 the arc is at 1, and at count
                // 10 it moves to 17 and then snaps to 33.
                if (updateFreqUI)
                {

                    if (angle_old > angle_new)
                    {
                        //counter clock wise
                        double angle_per = (angle_old - angle_new) / 10;
                        Arc_freq.EndAngle = Arc_freq.EndAngle - angle_per;
                    }
                    else
                    {
                        double angle_per = (angle_new - angle_old) / 10;
                        Arc_freq.EndAngle = Arc_freq.EndAngle + angle_per;
                    }

                    if (timer_count == 10)
                    {
                        Arc_freq.EndAngle = angle_new;
                        updateFreqUI = false;
                    }

                    // The arc is held within -127 to 127, the gauge's span, before its colour is
                    // chosen.
                    if (Arc_freq.EndAngle > 127)
                    {
                        Arc_freq.EndAngle = 127;
                    }
                    else if (Arc_freq.EndAngle < -127)
                    {
                        Arc_freq.EndAngle = -127;
                    }



                    Update_freq_ui_color((int)Arc_freq.EndAngle);


                }


                #endregion

                #region MEMORY-UI Step

                // The memory arc animates the same way toward angle_new_M.
                if (updateMemoryFreqUI)
                {

                    if (angle_old_M > angle_new_M)
                    {
                        //counter clock wise
                        double angle_per = (angle_old_M - angle_new_M) / 10;
                        Arc_freq_Memory.EndAngle = Arc_freq_Memory.EndAngle - angle_per;
                    }
                    else
                    {
                        double angle_per = (angle_new_M - angle_old_M) / 10;
                        Arc_freq_Memory.EndAngle = Arc_freq_Memory.EndAngle + angle_per;
                    }

                    if (timer_count == 10)
                    {
                        Arc_freq_Memory.EndAngle = angle_new_M;
                        updateMemoryFreqUI = false;
                    }

                    if (Arc_freq_Memory.EndAngle > 127)
                    {
                        Arc_freq_Memory.EndAngle = 127;
                    }
                    else if (Arc_freq_Memory.EndAngle < -127)
                    {
                        Arc_freq_Memory.EndAngle = -127;
                    }

                    Update_Memoryfreq_ui_color((int)Arc_freq_Memory.EndAngle);
                }
                #endregion

                #region TEMP-UI Step

                // The temperature arc animates the same way toward angle_new_T.
                if (updateTempUI)
                {

                    if (angle_old_T > angle_new_T)
                    {
                        //counter clock wise
                        double angle_per = (angle_old_T - angle_new_T) / 10;
                        Arc_freq_Temp.EndAngle = Arc_freq_Temp.EndAngle - angle_per;
                    }
                    else
                    {
                        double angle_per = (angle_new_T - angle_old_T) / 10;
                        Arc_freq_Temp.EndAngle = Arc_freq_Temp.EndAngle + angle_per;
                    }

                    if (timer_count == 10)
                    {
                        Arc_freq_Temp.EndAngle = angle_new_T;
                        updateTempUI = false;
                    }
                    if (Arc_freq_Temp.EndAngle > 127)
                    {
                        Arc_freq_Temp.EndAngle = 127;
                    }
                    else if (Arc_freq_Temp.EndAngle > 127)
                    {
                        Arc_freq_Temp.EndAngle = 127;
                    }

                    Update_Temp_ui_color((int)Arc_freq_Temp.EndAngle);
                }

                #endregion

               
                // On the CPU page the save button is enabled while any CPU change flag is set, and
                // on the memory page while change_profile is set. This runs on every animation
                // tick, so a state set directly on BTN_save is replaced at the next tick unless
                // the flags agree.
                if ((bool)check_cpu.IsChecked)
                {
                    if (change_CPUVoltage || change_PL1 || change_PL2 || change_PLTime || change_VR || change_R1 || change_R2 || change_R3 || change_R4 || change_R5 || change_R6
                    || change_R7 || change_R8 || change_CR)
                    {
                        BTN_save.IsEnabled = true;
                    }
                    else
                    {
                        BTN_save.IsEnabled = false;
                    }
                }
                else
                {
                    if (change_profile)
                    {

                        BTN_save.IsEnabled = true;

                    }
                    else
                    {
                        BTN_save.IsEnabled = false;
                    }
                }
                
            }
            timer_count++;

        }

        #endregion


        #region CPU-UI
        /// <summary>
        /// Sets the animation start to where the arc is now, so a reading that arrives mid-move
        /// continues from the current position, and then computes the target angle.
        /// </summary>
        private void Update_freq_ui(int freq)
        {
            angle_old = Arc_freq.EndAngle;


            // This uses the same mapping as Update_InfoUI, with CPUFreqFull as the full scale.
            double step = Math.Round((double)CPUFreqFull / 254, 1);
            // With CPUFreqFull at 4800 the step is 18.9, so 3420 gives 3420 / 18.9 = 180.95,
            // rounded to 181, minus 127, which is 54 degrees.
            angle_new = (Math.Round(freq / step, 0)) - 127;
        }

        /// <summary>
        /// Colours the CPU arc by its position, after shifting the angle into 0 to 254. In the
        /// lower half green stays at 255 while red falls and blue rises; in the upper half red
        /// rises and green falls. Angle 0, shifted to 127, gives 0, 255, 228. Angle 127, shifted to
        /// 254, gives 127, 2, 237. Alpha is always 224.
        /// </summary>
        private void Update_freq_ui_color(int EndAngle)
        {
            EndAngle = EndAngle + 127;
            byte r = 0;
            byte g = 0;
            byte b = 0;
            if (EndAngle < 128)
            {
                r = (byte)((127 - EndAngle) / 3);
                g = 255;
                b = (byte)((EndAngle * 2) - 26);
            }
            else
            {
                r = (byte)((EndAngle) - 127);
                g = (byte)((255 - EndAngle) * 2);
                b = (byte)(228 + (EndAngle / 27));
            }

            

            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(224, r, g, b));
            Arc_freq.Fill = brush;
            r_old = r;
            g_old = g;
            b_old = b;
        }
        #endregion

        #region MEMORY-UI

        /// <summary>
        /// Uses the same mapping as the CPU gauge with MemoryFreqFull as the full scale: 4800 gives
        /// a step of 18.9, so 3200 becomes round(169.3) - 127 = 42 degrees.
        /// </summary>
        private void Update_Memoryfreq_ui(int freq)
        {
            angle_old_M = Arc_freq_Memory.EndAngle;

            double step = Math.Round((double)MemoryFreqFull / 254, 1);
            angle_new_M = (Math.Round(freq / step, 0)) - 127;
        }

        /// <summary>
        /// Applies the CPU arc's palette to the memory arc.
        /// </summary>
        private void Update_Memoryfreq_ui_color(int EndAngle)
        {
            EndAngle = EndAngle + 127;
            byte r = 0;
            byte g = 0;
            byte b = 0;
            if (EndAngle < 128)
            {
                r = (byte)((127 - EndAngle) / 3);
                g = 255;
                b = (byte)((EndAngle * 2) - 26);
            }
            else
            {
                r = (byte)((EndAngle) - 127);
                g = (byte)((255 - EndAngle) * 2);
                b = (byte)(228 + (EndAngle / 27));
            }

            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(224, r, g, b));
            Arc_freq_Memory.Fill = brush;
            Mr_old = r;
            Mg_old = g;
            Mb_old = b;
        }



        #endregion

        #region TEMP-UI

        /// <summary>
        /// Maps a temperature to an angle with TempFull as the full scale. With TempFull at 120 the
        /// step rounds to 0.5, so 60 gives 120 - 127 = -7 degrees.
        /// </summary>
        private void Update_Temp_ui(int temp)
        {
            angle_old_T = Arc_freq_Temp.EndAngle;


            double step = Math.Round((double)TempFull / 254, 1);
            angle_new_T = (Math.Round(temp / step, 0)) - 127;
        }

        /// <summary>
        /// Uses two fixed colours: one while the angle is at or below 0, and red above it. With
        /// TempFull at 120, 63 degrees gives an angle of -1 and 64 gives 1, so the arc turns red at
        /// 64.
        /// </summary>
        private void Update_Temp_ui_color(int EndAngle)
        {
            EndAngle = EndAngle + 127;
            byte r = 0;
            byte g = 0;
            byte b = 0;
            if (EndAngle < 128)
            {
                r = 71;
                g = 194;
                b = 240;
            }
            else
            {
                r = 255;
                g = 0;
                b = 0;
            }

            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(224, r, g, b));
            Arc_freq_Temp.Fill = brush;
            Tr_old = r;
            Tg_old = g;
            Tb_old = b;


        }

        #endregion

        #endregion

        #region button control

        private void BTN_Back_Click(object sender, RoutedEventArgs e)
        {
            Read_timer.Stop();
            this.Close();
        }
        


        /// <summary>
        /// Opens a confirmation dialog whose OK button runs BTN_OK_Click. The CPU page uses the
        /// Warnings dialog. The memory page, whose save restarts the machine, needs AC power and
        /// uses Warnings_Restart; without AC power it shows the AC warning instead. The handlers
        /// are attached to a new dialog each time, so they do not pile up.
        /// </summary>
        private void BTN_save_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)check_cpu.IsChecked)
            {
                Warnings MW = new Warnings();
                MW.Owner = this;
                // The dialog's size is scaled by the same screen rates as the window.
                MW.Width = MW.Width / rateW / 2;
                MW.Height = MW.Height / rateH / 2;
                MW.BTN_Cancel.Click += new RoutedEventHandler(BTN_Cancel_Click);
                MW.BTN_OK.Click += new RoutedEventHandler(BTN_OK_Click);
                MW.ShowDialog();
            }
            else
            {
                if (SystemParameters.PowerLineStatus == PowerLineStatus.Online)
                {
                    Warnings_Restart MW = new Warnings_Restart();
                    MW.Owner = this;
                    MW.Width = MW.Width / rateW / 1.7;
                    MW.Height = MW.Height / rateH / 1.7;
                    MW.BTN_Cancel.Click += new RoutedEventHandler(BTN_Cancel_Click);
                    MW.BTN_OK.Click += new RoutedEventHandler(BTN_OK_Click);
                    MW.ShowDialog();
                }
                else
                {
                    show_ACWarning();
                }
            }
            

        }

        /// <summary>
        /// Applies the CPU page. Each setting whose change flag is set is written through
        /// Set_TuningID in a fixed order. WriteWMI_package2 then writes all values to the Package2
        /// block, whatever the flags say. TuningControls is reloaded and the page is refilled with
        /// SL_Init false, so the refill sets new baselines without firing the linking handlers.
        /// </summary>
        private void Set_CPUOC()
        {
            Decimal get_value;
            get_value = new decimal();
            

            if (change_PL1)
            {
                get_value = Convert.ToDecimal(SL_powerlimit1.Value);
                Set_TuningID(48, get_value);
            }

            

            if (change_PLTime)
            {
                // The time is written from the text box, which holds the supported value, not the
                // slider position.
                get_value = Convert.ToDecimal(powerlimittime_value.Text);
                Set_TuningID(66, get_value);
            }

            if (change_PL2)
            {
                if ((bool)BTN_PL2_EN.IsChecked)
                {
                    
                    // If PL2 was off at the last fill, control 49 is switched on first and the
                    // list is reloaded, so Set_TuningID can find control 47 in it.
                    if (Active_PL2_EN == false)
                    {
                        Set_TuningID(49, 1);
                        TuningControls = tuningInfo.GetAvailableControls();
                    }

                    get_value = Convert.ToDecimal(SL_powerlimit2.Value);
                    Set_TuningID(47, get_value);
                }
                else
                {
                    Set_TuningID(49, 0);
                }

                
            }


            if (change_VR)
            {

                // Auto is written as decimal.MaxValue, the same marker that the supported list
                // uses for no limit.
                if ((bool)check_VRAuto.IsChecked)
                {
                    get_value = decimal.MaxValue;
                }
                else
                {
                    get_value = Convert.ToDecimal(SL_VRlimit.Value);
                }
                Set_TuningID(102, get_value);

            }

            if (change_R1)
            {
                get_value = Convert.ToDecimal(SL_ratio1.Value);
                Set_TuningID(29, get_value);
            }

            if (change_R2)
            {
                get_value = Convert.ToDecimal(SL_ratio2.Value);
                Set_TuningID(30, get_value);
            }

            if (change_R3)
            {
                get_value = Convert.ToDecimal(SL_ratio3.Value);
                Set_TuningID(31, get_value);
            }

            if (change_R4)
            {
                get_value = Convert.ToDecimal(SL_ratio4.Value);
                Set_TuningID(32, get_value);
            }

            if (change_R5)
            {
                get_value = Convert.ToDecimal(SL_ratio5.Value);
                Set_TuningID(42, get_value);
            }

            if (change_R6)
            {
                get_value = Convert.ToDecimal(SL_ratio6.Value);
                Set_TuningID(43, get_value);
            }

            if (change_R7)
            {
                get_value = Convert.ToDecimal(SL_ratio7.Value);
                Set_TuningID(96, get_value);
            }

            if (change_R8)
            {
                get_value = Convert.ToDecimal(SL_ratio8.Value);
                Set_TuningID(97, get_value);
            }

            if (change_CR)
            {
                get_value = Convert.ToDecimal(SL_Cratio.Value);
                Set_TuningID(76, get_value);
            }

            if (change_CPUVoltage)
            {

                decimal get_value2,get_value3;

                // Override mode writes the override voltage to control 2 and the offset to control
                // 34. Adaptive mode writes 0 to control 2 and the adaptive offset to control 34.
                if ((bool)BTN_CPUOverride.IsChecked)
                {
                    get_value2 = Convert.ToDecimal(SL_CPUoverride_override.Value);
                    get_value3 = Convert.ToDecimal(SL_CPUoverrid_offset.Value);
                    get_value = 1;

                }
                else
                {
                    get_value2 = 0;
                    get_value3 = Convert.ToDecimal(SL_CPUAdaptive.Value);
                    get_value = 0;
                }

                Set_TuningID(2, get_value2);
                Set_TuningID(34, get_value3);

                if ((bool)BTN_CPUOverride.IsChecked)
                {
                    TuningControls = tuningInfo.GetAvailableControls();
                }
               
            }

            
            WriteWMI_package2();

            TuningControls = tuningInfo.GetAvailableControls();
            SL_Init = false;
            Update_CPUsetUI(false);

            SL_Init = true;
            // Update_InfoUI recomputes the gauge scale from the new ratios and starts Read_timer
            // again.
            Read_timer.Stop();
            Update_InfoUI();


            

        }

        /// <summary>
        /// Writes one control through the tuning library and returns Tune's result. The Find must
        /// locate ID in TuningControls, so a control that appears only after another is enabled
        /// needs the list reloaded first. Tune sets reboot itself, replacing the value read from
        /// the list.
        /// </summary>
        private bool Set_TuningID(uint ID, Decimal value)
        {
            bool reboot = false;
            reboot = TuningControls.Find(x => x.Id == ID).RequiresReboot;
            return SetTuning.Tune(ID, value, out reboot);

        }

        /// <summary>
        /// Applies the memory page and then restarts. The chosen radio button sets control 64 to 0,
        /// 2 or 3. Custom sets it to 1, then writes the eight timings, the reference clock and the
        /// ratio from the custom boxes, and sends the voltage through the event log. It then
        /// updates the OC icon, waits 500 ms, closes the loading window, restarts the machine and
        /// closes the window.
        /// </summary>
        private void Set_MemoryOC()
        {

            bool t = false;
            int profile_mode = 0;

            change_profile = false;

            if ((bool)profile_defult.IsChecked)
            {

                // The default and the two XMP profiles are chosen by writing their index to
                // control 64 alone; no timings are written for them.
                SetTuning.Tune(64, 0, out t);

            }
            else if ((bool)profile_custom.IsChecked)
            {
                profile_mode = 1;
            }
            else if ((bool)profile_XMP1.IsChecked)
            {
                SetTuning.Tune(64, 2, out t);
            }
            else if ((bool)profile_XMP2.IsChecked)
            {
                SetTuning.Tune(64, 3, out t);
            }



            if (profile_mode == 1)
            {
                decimal v1;
                decimal v2;
                decimal v3;
                decimal v4;
                decimal v5;
                decimal v6;
                decimal v7;
                decimal v8;

                // Convert.ToDecimal needs each box to hold a number, and all eight are read before
                // anything is written.
                v1 = Convert.ToDecimal(box_tCL2.Text);
                v2 = Convert.ToDecimal(box_tRCD2.Text);
                v3 = Convert.ToDecimal(box_tRas2.Text);
                v4 = Convert.ToDecimal(box_tFAW2.Text);
                v5 = Convert.ToDecimal(box_tRFC2.Text);
                v6 = Convert.ToDecimal(box_tRRD2.Text);
                v7 = Convert.ToDecimal(box_tRTP2.Text);
                v8 = Convert.ToDecimal(box_tWTR2.Text);

                SetTuning.Tune(64, 1, out t);

                SetTuning.Tune(7, v1, out t);
                SetTuning.Tune(8, v2, out t);
                SetTuning.Tune(10, v3, out t);
                SetTuning.Tune(40, v4, out t);

                SetTuning.Tune(21, v5, out t);
                SetTuning.Tune(22, v6, out t);
                SetTuning.Tune(25, v7, out t);
                SetTuning.Tune(23, v8, out t);
                SetTuning.Tune(73, Convert.ToDecimal(box_reference.Text), out t);
                // After a reference clock change no ratio may be picked, and the ratio then keeps
                // its active value.
                if (box_ratio.Text != "")
                {
                    SetTuning.Tune(19, Convert.ToDecimal(box_ratio.Text), out t);
                }


                EventLog MemoryOCSetting_log = new EventLog();
                MemoryOCSetting_log.Source = "PowerBiosServerSource";
                MemoryOCSetting_log.Log = "PowerBiosServerLog";

                // The voltage goes in the low bits and 19 in the top byte, so 1350 gives (19 <<
                // 24) | 1350 = 318768454, written after the prefix shown. Convert.ToUInt16 needs
                // the text to be a whole number from 0 to 65535.
                UInt32 buffer = 0;
                int cmd = 19 << 24;
                buffer = Convert.ToUInt16(box_tV2.Text);
                buffer = (UInt32)cmd | buffer;
                MemoryOCSetting_log.WriteEntry("w_arg121^" + buffer);

            }


            Check_OC_ON_OFF();
            Thread.Sleep(500);//wait for applying ratio res is done
            loadingW.Close();
            // -f forces running programs to close, -r restarts and -t 0 removes the delay, so the
            // restart comes at once.
            System.Diagnostics.Process.Start("shutdown.exe", "-f -r -t 0");
            this.Close();
        }


        /// <summary>
        /// Writes the CPU settings into a 255-byte buffer and passes it to the Package2 WMI method.
        /// Only bytes 192 to 222 are filled, the rest stay 0, and multi-byte values are
        /// little-endian. The write is skipped when myMemoryData.version is 1. A version of 0, left
        /// when the GetXMP read failed, still writes.
        /// </summary>
        private void WriteWMI_package2()
        {
            if (myMemoryData.version == 1)//not support package2
            {
                return;
            }

            try
            {
                int write_value = 0;
                ManagementObject SysEvent = new ManagementObject(@"\\.\root\WMI", "GARNELIA_GET.InstanceName='ACPI\\PNP0C14\\0_0'", null);
                ManagementBaseObject baseobject = SysEvent.GetMethodParameters("Package2");


                var s = new byte[255];
                //PL1
                write_value = (int)(SL_powerlimit1.Value * 1000);
                s[192] = Convert.ToByte((write_value) & 0xff);
                s[193] = Convert.ToByte((write_value >> 8) & 0xff);
                s[194] = Convert.ToByte((write_value >> 16) & 0xff);
                s[195] = Convert.ToByte((write_value >> 24) & 0xff);
                s[196] = 1;

                //PL2
                if ((bool)BTN_PL2_EN.IsChecked)
                {
                    s[201] = 1;
                    write_value = (int)(SL_powerlimit2.Value * 1000);
                    s[197] = Convert.ToByte((write_value) & 0xff);
                    s[198] = Convert.ToByte((write_value >> 8) & 0xff);
                    s[199] = Convert.ToByte((write_value >> 16) & 0xff);
                    s[200] = Convert.ToByte((write_value >> 24) & 0xff);
                }
                else
                {
                    s[201] = 0;
                    write_value = (int)Pl2_Default;
                    s[197] = Convert.ToByte((write_value) & 0xff);
                    s[198] = Convert.ToByte((write_value >> 8) & 0xff);
                    s[199] = Convert.ToByte((write_value >> 16) & 0xff);
                    s[200] = Convert.ToByte((write_value >> 24) & 0xff);
                    


                }

                // The time value, not the slider position, goes into bytes 202 and 203.
                write_value = (int)Convert.ToDouble(powerlimittime_value.Text);
                s[202] = Convert.ToByte((write_value) & 0xff);
                s[203] = Convert.ToByte((write_value >> 8) & 0xff);

                //CPU RATIO
                s[208] = Convert.ToByte(SL_ratio1.Value);
                s[209] = Convert.ToByte(SL_ratio2.Value);
                s[210] = Convert.ToByte(SL_ratio3.Value);
                s[211] = Convert.ToByte(SL_ratio4.Value);

                s[212] = Convert.ToByte(SL_Cratio.Value);


                // Byte 213 is the override flag, and bytes 214 and 215 hold the override voltage
                // times 1000, so 1.25 gives 1250 as bytes E2 and 04 hex. Bytes 216 and 217 hold
                // the offset's magnitude and byte 218 its sign, 1 for negative, so an offset of
                // -50 writes 50 with sign 1. Adaptive mode zeroes bytes 213 to 215 and writes its
                // offset the same way.
                if ((bool)BTN_CPUOverride.IsChecked)
                {
                    s[213] = 1;
                    write_value = (int)(SL_CPUoverride_override.Value*1000);
                    s[214] = Convert.ToByte((write_value) & 0xff);
                    s[215] = Convert.ToByte((write_value >> 8) & 0xff);
                    write_value = (int)(SL_CPUoverrid_offset.Value);
                    if (write_value >= 0)
                    {
                        s[218] = 0;
                        s[216] = Convert.ToByte((write_value) & 0xff);
                        s[217] = Convert.ToByte((write_value >> 8) & 0xff);
                    }
                    else
                    {
                        s[218] = 1;
                        write_value = write_value * (-1);
                        s[216] = Convert.ToByte((write_value) & 0xff);
                        s[217] = Convert.ToByte((write_value >> 8) & 0xff);
                    }

                }
                else
                {
                    s[213] = 0;
                    s[214] = 0;
                    s[215] = 0;
                    write_value = (int)SL_CPUAdaptive.Value;
                    if (write_value >= 0)
                    {
                        s[218] = 0;
                        s[216] = Convert.ToByte((write_value) & 0xff);
                        s[217] = Convert.ToByte((write_value >> 8) & 0xff);
                    }
                    else
                    {
                        s[218] = 1;
                        write_value = write_value * (-1);
                        s[216] = Convert.ToByte((write_value) & 0xff);
                        s[217] = Convert.ToByte((write_value >> 8) & 0xff);
                    }

                }

                // Override mode also sets control 88 through the tuning library, after a reload so
                // Set_TuningID can find it.
                if ((bool)BTN_CPUOverride.IsChecked)
                {
                    TuningControls = tuningInfo.GetAvailableControls();
                    Set_TuningID(88, 1);
                }

                // Ratios 5 to 8 go in bytes 219 to 222.
                s[219] = Convert.ToByte(SL_ratio5.Value);
                s[220] = Convert.ToByte(SL_ratio6.Value);
                s[221] = Convert.ToByte(SL_ratio7.Value);
                s[222] = Convert.ToByte(SL_ratio8.Value);

                baseobject["Bytes"] = s;
                SysEvent.InvokeMethod("Package2", baseobject, null);

            }
            catch (ManagementException err)
            {
                MessageBox.Show("An error occurred while trying to execute the WMI method: " + err.Message);
            }
        }

        /// <summary>
        /// Shows the Warnings dialog as an AC power notice: the text becomes warning_tag and OK is
        /// hidden, so nothing is saved from this dialog.
        /// </summary>
        private void show_ACWarning()
        {

            Warnings MW = new Warnings();
            MW.Width = MW.Width / rateW / 2;
            MW.Height = MW.Height / rateH / 2;
            MW.BTN_Cancel.Click += new RoutedEventHandler(BTN_Cancel_Click);
            MW.Text_tag.Text = warning_tag;
            MW.BTN_OK.Visibility = Visibility.Hidden;
            MW.ShowDialog();

            return;
        }

        /// <summary>
        /// Handles OK in the confirmation dialogs. The CPU page applies at once and updates the
        /// icon. The memory page checks AC power again and opens a new loading window, because the
        /// first one was closed at start. It then runs Set_MemoryOC, which restarts the machine.
        /// </summary>
        private void BTN_OK_Click(object sender, RoutedEventArgs e)
        {
            

            if ((bool)check_cpu.IsChecked)
            {
                

                Set_CPUOC();
                Check_OC_ON_OFF();
            }
            else
            {
                if (SystemParameters.PowerLineStatus == PowerLineStatus.Online)
                {
                    loadingW = new LoadingWindow();
                    loadingW.Show();
                    Set_MemoryOC();
                    
                }
                else
                {
                    show_ACWarning();
                }
            }

        }

        /// <summary>
        /// Keeps the turbo ratios in falling order, so ratio 1 is at or above 2, 2 at or above 3,
        /// and 3 at or above 4. The cache ratio stays at or below ratio 1, and equal to it when
        /// Sync_CacheRatio is set. Each Value set here raises that slider's own handler at once:
        /// lowering ratio 1 from 45 to 42 with ratio 2 at 44 pulls ratio 2 to 42, and its handler
        /// then checks ratio 3. The cascaded handlers move focus, so the last Focus call gives it
        /// back to this slider.
        /// </summary>
        private void SL_ratio1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio1.Focus();

            if (SL_Init)
            {
                if (SL_ratio1.Value < SL_ratio2.Value  )
                {
                    SL_ratio2.Value = SL_ratio1.Value;
                }
                if (SL_ratio2.Value < SL_ratio3.Value)
                {
                    SL_ratio3.Value = SL_ratio2.Value;
                }
                if (SL_ratio3.Value < SL_ratio4.Value)
                {
                    SL_ratio4.Value = SL_ratio3.Value;
                }

                if (Sync_CacheRatio)
                {
                    SL_Cratio.Value = SL_ratio1.Value;
                }

                if (SL_Cratio.Value > SL_ratio1.Value)
                {
                    SL_Cratio.Value = SL_ratio1.Value;
                }
                if (Active_R1 != SL_ratio1.Value)
                {
                    change_R1 = true;
                }
                else
                {
                    change_R1 = false;
                }
                
            }
            SL_ratio1.Focus();
        }

        /// <summary>
        /// Ratio 2 pushes ratios 3 and 4 down and raises ratio 1 when it passes it. Its flag
        /// compares against Active_R2.
        /// </summary>
        private void SL_ratio2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio2.Focus();

            if (SL_Init)
            {
                if (SL_ratio2.Value < SL_ratio3.Value)
                {
                    SL_ratio3.Value = SL_ratio2.Value;
                }

                if (SL_ratio3.Value < SL_ratio4.Value)
                {
                    SL_ratio4.Value = SL_ratio3.Value;
                }

                if (SL_ratio2.Value > SL_ratio1.Value)
                {
                    SL_ratio1.Value = SL_ratio2.Value;
                }

                if (Active_R2 != SL_ratio2.Value)
                {
                    change_R2 = true;
                }
                else
                {
                    change_R2 = false;
                }
            }
            SL_ratio2.Focus();
        }

        /// <summary>
        /// Ratio 3 pushes ratio 4 down and raises ratios 2 and 1 as needed.
        /// </summary>
        private void SL_ratio3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio3.Focus();

            if (SL_Init)
            {
                if (SL_ratio3.Value < SL_ratio4.Value)
                {
                    SL_ratio4.Value = SL_ratio3.Value;
                }

                if (SL_ratio3.Value > SL_ratio2.Value)
                {
                    SL_ratio2.Value = SL_ratio3.Value;
                }

                if (SL_ratio2.Value > SL_ratio1.Value)
                {
                    SL_ratio1.Value = SL_ratio2.Value;
                }

                if (Active_R3 != SL_ratio3.Value)
                {
                    change_R3 = true;
                }
                else
                {
                    change_R3 = false;
                }
            }
            SL_ratio3.Focus();
        }


        /// <summary>
        /// When adaptive mode is clicked, the voltage counts as changed if the chosen mode differs
        /// from the one at the last fill. The adaptive offset is then shown in place of the
        /// override values.
        /// </summary>
        private void BTN_CPUAdaptive_Click(object sender, RoutedEventArgs e)
        {
            if (SL_Init)
            {
                if (!Active_CPUVoltage_OverridMode)
                {
                    if ((bool)BTN_CPUAdaptive.IsChecked)
                    {
                        change_CPUVoltage = false;
                    }
                    else
                    {
                        change_CPUVoltage = true;
                    }
                }
                else
                {
                    change_CPUVoltage = true;
                }

                if ((bool)BTN_CPUAdaptive.IsChecked)
                {
                    CPUAdaptive_value.Visibility = Visibility.Visible;
                    CPUoverride_override_value.Visibility = Visibility.Hidden;
                    CPUoverrid_offset_value.Visibility = Visibility.Hidden;
                }
                    

                
            }
        }

        private void BTN_CPUAdaptive_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Mirror of BTN_CPUAdaptive_Click: the voltage counts as changed when the mode differs
        /// from the last fill, and the override voltage and offset are shown.
        /// </summary>
        private void BTN_CPUOverride_Click(object sender, RoutedEventArgs e)
        {
            if (SL_Init)
            {
                if (Active_CPUVoltage_OverridMode)
                {
                    if ((bool)BTN_CPUOverride.IsChecked)
                    {
                        change_CPUVoltage = false;
                    }
                    else
                    {
                        change_CPUVoltage = true;
                    }
                }
                else
                {
                    change_CPUVoltage = true;
                }



                if ((bool)BTN_CPUOverride.IsChecked)
                {
                    CPUAdaptive_value.Visibility = Visibility.Hidden;
                    CPUoverride_override_value.Visibility = Visibility.Visible;
                    CPUoverrid_offset_value.Visibility = Visibility.Visible;
                }
                
            }
        }

        private void BTN_CPUOverride_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Sets the voltage flag by comparing the adaptive offset alone with its baseline, without
        /// looking at the mode.
        /// </summary>
        private void SL_CPUAdaptive_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_CPUAdaptive.Focus();

            if (SL_Init)
            {
                if (Active_CPUoffset != SL_CPUAdaptive.Value)
                {
                    change_CPUVoltage = true;
                }
                else
                {
                    change_CPUVoltage = false;
                }
            }
        }

        /// <summary>
        /// The override voltage and the override offset share one flag. It is set when this slider
        /// differs from its baseline and cleared only when both sliders are back at their
        /// baselines.
        /// </summary>
        private void SL_CPUoverride_override_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_CPUoverride_override.Focus();

            if (SL_Init)
            {
                if (Active_CPUoverrid != SL_CPUoverride_override.Value)
                {
                    change_CPUVoltage = true;
                }
                else
                {
                    if (Active_CPUoverrid_offset == SL_CPUoverrid_offset.Value)
                    {
                        change_CPUVoltage = false;
                    }
                }
            }
        }

        /// <summary>
        /// A new reference clock rebuilds the ratio list with the same ranges as UpdateMemorySetUI
        /// and marks the profile as changed. The list is cleared before the new slice is set.
        /// </summary>
        private void box_reference_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SL_Init)
            {
                int ratio_reference_index = 0;
                int ratio_reference_count = 0;

                box_ratio.ItemsSource = "";

                if (box_reference.SelectedItem.ToString() == "1.00")
                {
                    ratio_reference_index = ratio_SupportList.IndexOf(14);
                    ratio_reference_count = ratio_SupportList.IndexOf(31) - ratio_SupportList.IndexOf(14) + 1;
                }
                else
                {
                    ratio_reference_index = ratio_SupportList.IndexOf(8);
                    ratio_reference_count = ratio_SupportList.IndexOf(20) - ratio_SupportList.IndexOf(8) + 1;
                }


                box_ratio.ItemsSource = ratio_SupportList.GetRange(ratio_reference_index, ratio_reference_count);
                change_profile = true;
            }



        }

        /// <summary>
        /// Shows or hides the PL2 value with the toggle. Once the page is filled, PL2 is raised to
        /// at least PL1, and the flag is set when the toggle differs from its state at the last
        /// fill.
        /// </summary>
        private void BTN_PL2_EN_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)BTN_PL2_EN.IsChecked)
            {

                powerlimit2_value.Visibility = Visibility.Visible;
                
            }
            else
            {

                powerlimit2_value.Visibility = Visibility.Hidden;

            }

            if (SL_Init)
            {
                if (SL_powerlimit2.Value < SL_powerlimit1.Value)
                {
                    SL_powerlimit2.Value = SL_powerlimit1.Value;
                }

                if (Active_PL2_EN != BTN_PL2_EN.IsChecked)
                {
                    change_PL2 = true;
                }
            }


        }

        /// <summary>
        /// Resets the visible page to defaults. On the CPU page, Update_CPUsetUI(true) sets flags
        /// wherever the defaults differ; on the memory page the custom boxes take the defaults. The
        /// next animation tick of Read_timer sets the save button again from the flags.
        /// </summary>
        private void BTN_reset_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)check_cpu.IsChecked)//CPU
            {
                Update_CPUsetUI(true);
                BTN_save.IsEnabled = true;
            }
            else
            {
                profile_custom_LoadDefault();
                BTN_save.IsEnabled = true;
            }

           
        }

        /// <summary>
        /// Shared handler of the four profile radio buttons, told apart by Name. Only the custom
        /// profile keeps the reference clock panel, inserted at the top, and the reset button. The
        /// profile counts as changed when the chosen index differs from Active_profile, for example
        /// choosing XMP1 (2) when 0 was saved.
        /// </summary>
        private void BTN_DIMMprofile(object sender, RoutedEventArgs e)
        {
            BTN_reset.Visibility = Visibility.Hidden;

            RadioButton Rb = (RadioButton)sender;



            int profile_mode = 0;
            switch (Rb.Name)//sender is click btn object
            {
                case "profile_defult":
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                    profile_mode = 0;
                    break;
                case "profile_custom":
                    if (!SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Insert(0, SP_T_reference);
                    }
                    profile_mode = 1;
                    BTN_reset.Visibility = Visibility.Visible;
                    break;
                case "profile_XMP1":
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                    profile_mode = 2;
                    break;
                case "profile_XMP2":
                    if (SP_T.Children.Contains(SP_T_reference))
                    {
                        SP_T.Children.Remove(SP_T_reference);
                    }
                    profile_mode = 3;
                    break;
            }


            if (Active_profile != profile_mode)
            {
                change_profile = true;
            }
            else
            {
                change_profile = false;
            }
        }

        /// <summary>
        /// Once the page is filled, any edit to a custom timing box marks the profile as changed.
        /// </summary>
        private void box_tCustom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SL_Init)
            {
                change_profile = true;
            }
        }

        /// <summary>
        /// Mirror of SL_CPUoverride_override_ValueChanged for the offset: the flag is set when the
        /// offset differs and cleared only when both override sliders match their baselines.
        /// </summary>
        private void SL_CPUoverrid_offset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_CPUoverrid_offset.Focus();

            if (SL_Init)
            {
                if (Active_CPUoverrid_offset != SL_CPUoverrid_offset.Value)
                {
                    change_CPUVoltage = true;
                }
                else
                {
                    if (Active_CPUoverrid == SL_CPUoverride_override.Value)
                    {
                        change_CPUVoltage = false;
                    }
                }
            }
        }

        /// <summary>
        /// Ratio 4 raises ratios 3, 2 and 1 when it passes them and pushes ratio 5 down, which
        /// links the first four ratios to the chain that continues to ratio 8.
        /// </summary>
        private void SL_ratio4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio4.Focus();

            if (SL_Init)
            {
                if (SL_ratio4.Value > SL_ratio3.Value)
                {
                    SL_ratio3.Value = SL_ratio4.Value;
                }

                if (SL_ratio3.Value > SL_ratio2.Value)
                {
                    SL_ratio2.Value = SL_ratio3.Value;
                }

                if (SL_ratio2.Value > SL_ratio1.Value)
                {
                    SL_ratio1.Value = SL_ratio2.Value;
                }

                if (SL_ratio4.Value < SL_ratio5.Value)
                {
                    SL_ratio5.Value = SL_ratio4.Value;
                }


                if (Active_R4 != SL_ratio4.Value)
                {
                    change_R4 = true;
                }
                else
                {
                    change_R4 = false;
                }
            }
            SL_ratio4.Focus();
        }

        /// <summary>
        /// Ratio 5 raises ratio 4 and pushes ratio 6 down. Its flag is touched only while the ratio
        /// 5 panel is on the page, so a slider whose panel was removed does not mark its control.
        /// </summary>
        private void SL_ratio5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio5.Focus();

            if (SL_Init)
            {
                if (SL_ratio5.Value > SL_ratio4.Value)
                {
                    SL_ratio4.Value = SL_ratio5.Value;
                }

                if (SL_ratio5.Value < SL_ratio6.Value)
                {
                    SL_ratio6.Value = SL_ratio5.Value;
                }

                if (SP_ratioOverride.Children.Contains(SP_ratio5))
                {
                    if (Active_R5 != SL_ratio5.Value)
                    {
                        change_R5 = true;
                    }
                    else
                    {
                        change_R5 = false;
                    }
                }
            }
            SL_ratio5.Focus();
        }

        /// <summary>
        /// Ratio 6 raises ratio 5 and pushes ratio 7 down, with the same panel check.
        /// </summary>
        private void SL_ratio6_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio6.Focus();

            if (SL_Init)
            {
                if (SL_ratio6.Value > SL_ratio5.Value)
                {
                    SL_ratio5.Value = SL_ratio6.Value;
                }

                if (SL_ratio6.Value < SL_ratio7.Value)
                {
                    SL_ratio7.Value = SL_ratio6.Value;
                }

                if (SP_ratioOverride.Children.Contains(SP_ratio6))
                {
                    if (Active_R6 != SL_ratio6.Value)
                    {
                        change_R6 = true;
                    }
                    else
                    {
                        change_R6 = false;
                    }
                }
            }
            SL_ratio6.Focus();
        }

        /// <summary>
        /// Ratio 7 raises ratio 6 and pushes ratio 8 down, with the same panel check.
        /// </summary>
        private void SL_ratio7_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio7.Focus();

            if (SL_Init)
            {
                if (SL_ratio7.Value > SL_ratio6.Value)
                {
                    SL_ratio6.Value = SL_ratio7.Value;
                }

                if (SL_ratio7.Value < SL_ratio8.Value)
                {
                    SL_ratio8.Value = SL_ratio7.Value;
                }

                if (SP_ratioOverride.Children.Contains(SP_ratio7))
                {
                    if (Active_R7 != SL_ratio7.Value)
                    {
                        change_R7 = true;
                    }
                    else
                    {
                        change_R7 = false;
                    }
                }
            }
            SL_ratio7.Focus();
        }

        /// <summary>
        /// Ratio 8 is the end of the chain and only raises ratio 7.
        /// </summary>
        private void SL_ratio8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_ratio8.Focus();

            if (SL_Init)
            {
                if (SL_ratio8.Value > SL_ratio7.Value)
                {
                    SL_ratio7.Value = SL_ratio8.Value;
                }

                if (SP_ratioOverride.Children.Contains(SP_ratio8))
                {
                    if (Active_R8 != SL_ratio8.Value)
                    {
                        change_R8 = true;
                    }
                    else
                    {
                        change_R8 = false;
                    }
                }
            }
            SL_ratio8.Focus();
        }

        /// <summary>
        /// Raising the cache ratio above ratio 1 raises ratio 1, whose handler may then push the
        /// other ratios.
        /// </summary>
        private void SL_Cratio_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_Cratio.Focus();

            if (SL_Init)
            {
                if (SL_Cratio.Value > SL_ratio1.Value)
                {
                    SL_ratio1.Value = SL_Cratio.Value;
                }

                if (Active_CR != SL_Cratio.Value)
                {
                    change_CR = true;
                }
                else
                {
                    change_CR = false;
                }
            }
        }

        /// <summary>
        /// PL1 keeps PL2 at or above itself by raising PL2 when PL1 passes it.
        /// </summary>
        private void SL_powerlimit1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_powerlimit1.Focus();

            if (SL_Init)
            {
                if (SL_powerlimit2.Value < SL_powerlimit1.Value)
                {
                    SL_powerlimit2.Value = SL_powerlimit1.Value;
                }

                if (Active_PL1 != SL_powerlimit1.Value)
                {
                    change_PL1 = true;
                }
                else
                {
                    change_PL1 = false;
                }
            }
            SL_powerlimit1.Focus();
        }

        /// <summary>
        /// Turns the slider position back into a time by walking the list stored in DataContext;
        /// for the list 1, 2, 4, 8, position 2 shows 4. The flag compares positions with
        /// Active_PLTime.
        /// </summary>
        private void SL_powerlimittime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_powerlimittime.Focus();

            if (SL_Init)
            {
                if (Active_PLTime != SL_powerlimittime.Value)
                {
                    change_PLTime = true;
                }
                else
                {
                    change_PLTime = false;
                }


                int count = 0;
                //从DataContext中读取数据
                var lst = SL_powerlimittime.DataContext;
                //遍历集合
                foreach (object items in new object[] { lst })
                {
                    foreach (Decimal item in (List<Decimal>)items)
                    {

                        if (SL_powerlimittime.Value == count)
                        {
                            powerlimittime_value.Text = item.ToString();
                        }

                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// When PL2 is on and is lowered below PL1, PL1 is lowered to match, keeping PL2 at or
        /// above PL1.
        /// </summary>
        private void SL_powerlimit2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_powerlimit2.Focus();

            if (SL_Init)
            {
                if (SL_powerlimit2.Value < SL_powerlimit1.Value)
                {
                    if ((bool)BTN_PL2_EN.IsChecked)
                    {
                        SL_powerlimit1.Value = SL_powerlimit2.Value;
                    }
                }

                if (Active_PL2 != SL_powerlimit2.Value)
                {
                    change_PL2 = true;
                }
                else
                {
                    change_PL2 = false;
                }
            }
            SL_powerlimit2.Focus();
        }

        /// <summary>
        /// With a baseline of -1 (auto), slider moves do not touch the flag; check_VRAuto_Click
        /// decides whether leaving auto is a change.
        /// </summary>
        private void SL_VRlimit_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SL_VRlimit.Focus();

            if (SL_Init)
            {
                if (Active_VR != -1)
                {
                    if (Active_VR != SL_VRlimit.Value)
                    {
                        change_VR = true;
                    }
                    else
                    {
                        change_VR = false;
                    }
                }  
            }
        }

        /// <summary>
        /// Unchecking auto enables the slider again, and check_VRAuto_Checked handles checking. The
        /// flag is set when the auto state differs from the baseline: leaving auto from -1, or
        /// entering auto from a value.
        /// </summary>
        private void check_VRAuto_Click(object sender, RoutedEventArgs e)
        {
            if (!(bool)check_VRAuto.IsChecked)
            {
                grid_VRlimit.IsEnabled = true;
                VRlimit_value.Visibility = Visibility.Visible;
            }
            if (SL_Init)
            {
                if (Active_VR == -1)
                {
                    if (!(bool)check_VRAuto.IsChecked)
                    {
                        change_VR = true;
                    }
                    else
                    {
                        change_VR = false;
                    }
                }
                else
                {
                    if ((bool)check_VRAuto.IsChecked)
                    {
                        change_VR = true;
                    }
                    else
                    {
                        change_VR = false;
                    }
                }

            }


        }

        /// <summary>
        /// Also fires when Update_CPUsetUI checks the box in code, so the slider is disabled on
        /// load when the limit is on auto.
        /// </summary>
        private void check_VRAuto_Checked(object sender, RoutedEventArgs e)
        {
            grid_VRlimit.IsEnabled = false;
            VRlimit_value.Visibility = Visibility.Hidden;
        }
        #endregion


        #region  Registry function


        /// <summary>
        /// Reads and writes a string value under the hotkey key as a number. A missing value gives
        /// 0, and Convert.ToInt16 needs the text to be a whole number from -32768 to 32767.
        /// </summary>
        public int GPUMOC_Freq
        {
            get { return Convert.ToInt16(Registry.GetValue(@"HKEY_CURRENT_USER\Software\hotkey\", "GPUMOC_Freq", "0").ToString()); }
            set { Registry.SetValue(@"HKEY_CURRENT_USER\Software\hotkey\", "GPUMOC_Freq", value.ToString()); }
        }

        #endregion

        #region page fade in/out control
        /// <summary>
        /// Page button for memory. The first click slides the page in and moves to the memory view.
        /// After that, checking it unchecks the CPU button and moves to the memory view, and the
        /// page slides out when both buttons are unchecked. The reset button shows only for the
        /// custom profile.
        /// </summary>
        private void page_check_memory_click(object sender, RoutedEventArgs e)
        {
            BTN_reset.Visibility = Visibility.Hidden;
            if ((bool)profile_custom.IsChecked)
            {
                BTN_reset.Visibility = Visibility.Visible;
            }
            else
            {
                BTN_reset.Visibility = Visibility.Hidden;
            }

            if (!page_isShow)
            {

                Storyboard showpage = (Storyboard)this.FindResource("Storyboard_pageShow");
                showpage.Begin();
                var win = (Storyboard)this.FindResource("Storyboard_cpu2m");
                win.Begin();
                page_isShow = true;
            }
            else
            {
                if ((bool)check_memory.IsChecked)
                {
                    if ((bool)check_cpu.IsChecked)
                    {
                        check_cpu.IsChecked = false;
                    }

                    var win = (Storyboard)this.FindResource("Storyboard_cpu2m");
                    win.Begin();
                }
                else
                {
                    if (!(bool)check_memory.IsChecked)
                    {
                        if (!(bool)check_cpu.IsChecked)
                        {
                            Storyboard showpage = (Storyboard)this.FindResource("Storyboard_pageHidden");
                            showpage.Begin();

                            page_isShow = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Page button for the CPU, the mirror of page_check_memory_click; here the reset button is
        /// always shown.
        /// </summary>
        private void page_check_cpu_click(object sender, RoutedEventArgs e)
        {
            BTN_reset.Visibility = Visibility.Visible;
            if (!page_isShow)
            {

                Storyboard showpage = (Storyboard)this.FindResource("Storyboard_pageShow");
                showpage.Begin();
                var win = (Storyboard)this.FindResource("Storyboard_m2cpu");
                win.Begin();
                page_isShow = true;

            }
            else
            {
                if ((bool)check_cpu.IsChecked)
                {

                    if ((bool)check_memory.IsChecked)
                    {
                        check_memory.IsChecked = false;
                    }
                    var win = (Storyboard)this.FindResource("Storyboard_m2cpu");
                    win.Begin();
                    
                }
                else
                {
                    if (!(bool)check_memory.IsChecked)
                    {
                        if (!(bool)check_cpu.IsChecked)
                        {
                            Storyboard showpage = (Storyboard)this.FindResource("Storyboard_pageHidden");
                            showpage.Begin();

                            page_isShow = false;
                        }
                    }
                    
                }
            }
        }

        #endregion

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {

        }



        /// <summary>
        /// SystemEvents raises this event on its own thread, so the work is sent to the window's
        /// Dispatcher and touches the UI only on its thread. A suspend or a resume closes the
        /// window.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (e.Mode == PowerModes.StatusChange)
                {
                    var rtn = SystemParameters.PowerLineStatus;

                }
                if ((e.Mode == PowerModes.Suspend) || (e.Mode == PowerModes.Resume))
                {
                    this.Close();



                }

            }));

        }

        /// <summary>
        /// Lets the user drag the window by the task bar element.
        /// </summary>
        private void TaskBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }



        private void BTN_SelectCard_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 8388608 is 1 &lt;&lt; 23 and 16777216 is 1 &lt;&lt; 24, the same bits the constructor
        /// checks. Each page button is shown when its bit is set and hidden otherwise; Hidden keeps
        /// the button's layout space.
        /// </summary>
        private void Check_CPUOC_XMP_Support()
        {

            int get_Checkbtn = Convert.ToInt32(Registry.GetValue(@"HKEY_CURRENT_USER\Software\hotkey", "WMI122", 0));
            if ((get_Checkbtn & 8388608) == 8388608)
            {
                CPU_OC_Support = true;
                check_cpu.Visibility = Visibility.Visible;
            }
            else
            {
                CPU_OC_Support = false;
                check_cpu.Visibility = Visibility.Hidden;
            }

            if ((get_Checkbtn & 16777216) == 16777216)
            {
                XMP_Support = true;
                check_memory.Visibility = Visibility.Visible;
            }
            else
            {
                XMP_Support = false;
                check_memory.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Set by Check_CPUOC_XMP_Support from the WMI122 bits.
        /// </summary>
        public bool CPU_OC_Support;
        public bool XMP_Support;

        /// <summary>
        /// Filled by UpdateMemorySetUI from the GetXMP block; WriteWMI_package2 reads its version.
        /// </summary>
        public MemoryData myMemoryData;


    }
}
