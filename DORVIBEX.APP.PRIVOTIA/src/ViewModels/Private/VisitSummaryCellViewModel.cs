/*
 * Declares the cell view models for a visit summary. Each subclass of VSCellViewModel holds one
 * piece of visit data as plain auto-properties with a parameterless constructor: encounter
 * details, vitals, problems, medications, immunizations, an order, results, an e-visit link or an
 * error placeholder. Because all of them share one base type, a single collection can hold any mix
 * of these cells.
 */
using System;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private{
    
    using Models;
    using Xamarin.Forms;

    /// <summary>
    /// This empty type adds nothing to SimpleViewModel; it serves as the common type through which
    /// the different cells are handled together.
    /// </summary>
    public class VSCellViewModel : SimpleViewModel {
        public VSCellViewModel() {}
    }

    #region Cells

    public class VSInfoViewModel : VSCellViewModel {

        public VisitEncounterDetail VisitDetail { get; set; }
        
        public VSInfoViewModel() {}
    }

    public class VSVitalsViewModel : VSCellViewModel {

        public VisitVitalResult Vitals { get; set; }
        
        public VSVitalsViewModel() {}
    }

    public class VSVitalsBPViewModel : VSCellViewModel {

        public VisitVitalResult Vitals { get; set; }
        
        public VSVitalsBPViewModel() {}
    }

    public class VSVitalsBMIViewModel : VSCellViewModel {

        public VisitVitalResult Vitals { get; set; }
        
        public VSVitalsBMIViewModel() {}
    }

    /// <summary>
    /// AppointmentTime is nullable, so this cell can be built without an appointment time; the
    /// immunizations cell works the same way.
    /// </summary>
    public class VSVitalsDetailViewModel : VSCellViewModel {
        public DateTime? AppointmentTime { get; set; }

        public VisitVitalResult Vitals { get; set; }
        
        public VSVitalsDetailViewModel() {}
    }

    public class VSProblemsViewModel : VSCellViewModel {
        public IEnumerable<VisitProblem> Problems { get; set; }
        
        public VSProblemsViewModel() {}
    }

    public class VSMedicationsViewModel : VSCellViewModel {

        public VisitMedicationlResult Medications { get; set; }
        
        public VSMedicationsViewModel() {}
    }

    public class VSImmunizationsViewModel : VSCellViewModel {
        public DateTime? AppointmentTime { get; set; }

        public IEnumerable<VisitImmunization> Immunizations { get; set; }
        
        public VSImmunizationsViewModel() {}
    }

    public class VSWhatNextViewModel : VSCellViewModel {

        public VisitOrder Order { get; set; }
        
        public VSWhatNextViewModel() {}
    }

    public class VSResultsViewModel : VSCellViewModel {

        public VisitEncounterDetail VisitDetail { get; set; }
        
        public VSResultsViewModel() {}
    }

    public class VSResultsDetailViewModel  : VSCellViewModel {

        public VisitResult VisitResult { get; set; }
        
        public VSResultsDetailViewModel() {}
    }

    /// <summary>
    /// The command is assigned by whoever builds the cell, not created here.
    /// </summary>
    public class VSEvisitLinkViewModel : VSCellViewModel {

        public Command GetEVisitCommand { get; set; }
        
        public VSEvisitLinkViewModel() {}
    }

    
    
    #endregion

    #region Error Cells

    /// <summary>
    /// Carries only a section icon and title as strings, with no exception or message field.
    /// </summary>
    public class VSErrorViewModel : VSCellViewModel {

        public string SectionIcon { get; set; }

        public string SectionTitle { get; set; }
        
        public VSErrorViewModel() {}
    }

    #endregion
}
