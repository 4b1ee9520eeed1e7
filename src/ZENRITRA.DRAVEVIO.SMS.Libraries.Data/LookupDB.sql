-- Lookup tables read by ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup: only the tables and columns the
-- lookups use. Plain SQL that SQL Server and its SQLite stand-in both run; one statement per ';'.

-- Asset catalogue: system > component > CMC (component / material category / component type)
CREATE TABLE [RO_System] ([SYS_ID] smallint NOT NULL PRIMARY KEY, [SYS_DESC] nvarchar(50) NULL, [UII_Code] nvarchar(10) NULL, [IS_UII] bit NULL);
CREATE TABLE [RO_Component] ([COMP_ID] smallint NOT NULL PRIMARY KEY, [COMP_DESC] nvarchar(50) NULL, [COMP_SYS_LINK] smallint NULL, [COMP_IS_EQUIP] bit NULL, [IS_UII] bit NULL, [UII_CODE] nvarchar(10) NULL);
CREATE TABLE [RO_Material_Category] ([MAT_CAT_ID] smallint NOT NULL PRIMARY KEY, [MAT_CAT_DESC] nvarchar(50) NULL);
CREATE TABLE [RO_Component_Type] ([COMP_TYPE_ID] smallint NOT NULL PRIMARY KEY, [COMP_TYPE_DESC] nvarchar(50) NULL);
CREATE TABLE [RO_Units_Conversion] ([UOM_ID] smallint NOT NULL PRIMARY KEY, [UOM_CONV] float NULL, [UOM_ENG_UNIT_ABBR] nvarchar(10) NULL, [UOM_MET_UNIT_ABBR] nvarchar(10) NULL);
CREATE TABLE [RO_CMC] ([CMC_ID] smallint NOT NULL PRIMARY KEY, [CMC_COMP_LINK] smallint NULL, [CMC_COMP_UII_LINK] smallint NULL, [CMC_MCAT_LINK] smallint NULL, [CMC_CTYPE_LINK] smallint NULL, [CMC_UoM] smallint NULL, [CMC_TASKLIST_LINK] int NULL, [CMC_Adj_Factor] float NULL, [CMC_USEALTDESC] smallint NULL);
CREATE TABLE [RO_Task_List] ([TaskListID] int NOT NULL PRIMARY KEY, [CMC_TASKLIST_LINK] int NULL);
CREATE TABLE [RO_Task] ([TaskID] int NOT NULL PRIMARY KEY, [TaskDescription] nvarchar(255) NULL, [TaskTaskListLink] int NULL);
CREATE TABLE [RO_Construction_Type] ([CONST_TYPE_ID] smallint NOT NULL PRIMARY KEY, [CONST_TYPE_DESC] nvarchar(50) NULL);

-- Sub-components, distresses, severities, densities
CREATE TABLE [RO_Sub_Component] ([SUB_COMP_ID] smallint NOT NULL PRIMARY KEY, [SUB_COMP_DESC] nvarchar(50) NULL, [SUB_COMP_UNITS_ID] smallint NULL);
CREATE TABLE [RO_CMC_SubComp] ([CMC_SCOMP_ID] smallint NOT NULL PRIMARY KEY, [CMC_SCOMP_CMC_LINK] smallint NULL, [CMC_SCOMP_SCOMP_LINK] smallint NULL, [CMC_SCOMP_CRIT_LIST_LINK] int NULL, [CMC_Distress_Set] smallint NULL, [CMC_SCOMP_WGT_FACT] real NULL);
CREATE TABLE [RO_SComp_Dist] ([SCOMP_DIST_DIST_LINK] smallint NOT NULL, [SCOMP_DIST_CMC_SCOMP_LINK] smallint NOT NULL, PRIMARY KEY ([SCOMP_DIST_DIST_LINK], [SCOMP_DIST_CMC_SCOMP_LINK]));
CREATE TABLE [RO_Distress] ([DIST_ID] smallint NOT NULL PRIMARY KEY, [DIST_DESC] nvarchar(50) NULL, [Distress_Set] smallint NULL, [DIST_MAG_ENABLE] smallint NULL, [RoofCode] nvarchar(10) NULL, [RoofType] int NULL);
CREATE TABLE [RO_Distress_Severity] ([DIST_SEV_ID] smallint NOT NULL PRIMARY KEY, [DIST_SEV_DIST_LINK] smallint NULL, [DIST_SEV_SEV] smallint NULL);
CREATE TABLE [RO_Distress_Severity_Values] ([Severity_ID] smallint NOT NULL PRIMARY KEY, [Severity_Desc] nvarchar(20) NULL);
CREATE TABLE [RO_Distress_Density] ([DIST_DENS_ID] int NOT NULL PRIMARY KEY, [DIST_DENS_DIST_SEV_LINK] smallint NULL, [DIST_DENS_DENS] smallint NULL, [DIST_DENS_DED_VAL] smallint NULL);
CREATE TABLE [RO_Distress_Density_Values] ([Density_ID] smallint NOT NULL PRIMARY KEY, [Density_Desc] nvarchar(20) NULL, [LowerValue] float NULL, [UpperValue] float NULL);

-- Condition-index criteria of a CMC sub-component
CREATE TABLE [RO_Criteria_List] ([CriteriaListID] int NOT NULL PRIMARY KEY, [CMC_SCOMP_CRIT_LIST_LINK] int NULL);
CREATE TABLE [RO_Criterion] ([CriterionID] int NOT NULL PRIMARY KEY, [CriterionDescription] nvarchar(255) NULL);
CREATE TABLE [RO_Criteria_Linker] ([CriteriaLinkerID] int NOT NULL PRIMARY KEY, [CriteriaLinkerCritListLink] int NULL, [CriteriaLinkerCriterionLink] int NULL);
CREATE TABLE [RO_Crit_Dist_Dens] ([CritDistDensID] int NOT NULL PRIMARY KEY, [CDDCriterionLink] int NULL, [CDDDistDensLink] int NULL);

-- ROOFER codes
CREATE TABLE [RoofType] ([ID] int NOT NULL PRIMARY KEY, [Code] nvarchar(10) NULL, [Description] nvarchar(50) NULL);
CREATE TABLE [RooferCodeType] ([ID] int NOT NULL PRIMARY KEY, [Description] nvarchar(50) NULL);
CREATE TABLE [ROOFER_Codes] ([RC_ID] int NOT NULL PRIMARY KEY, [CodeType_ID] int NULL, [Division] nvarchar(10) NULL, [Code] nvarchar(10) NULL, [Description] nvarchar(100) NULL, [Sequence] int NULL, [Family] int NULL, [RoofType] int NULL, [UoM_ID] smallint NULL, [AllowVisualInspection] bit NULL, [ExclusiveFlag] bit NULL);

-- Report catalogue
CREATE TABLE [Report] ([ReportID] int NOT NULL PRIMARY KEY, [Name] nvarchar(100) NULL, [FileName] nvarchar(255) NULL, [MinimumLevelID] int NULL, [MaximumLevelID] int NULL, [ConvertedFrom22] bit NULL, [ScopeID] int NULL, [R_App_ID] int NULL);
CREATE TABLE [ReportView] ([ReportViewID] int NOT NULL PRIMARY KEY, [ReportID] int NULL, [ReportLevelID] int NULL, [ViewName] nvarchar(100) NULL);
CREATE TABLE [ReportParameter] ([Parameter_ID] int NOT NULL PRIMARY KEY, [Report_ID] int NULL, [SEQUENCE] int NULL, [DISPLAY_NAME] nvarchar(100) NULL);
CREATE TABLE [ReportOption] ([Option_ID] int NOT NULL PRIMARY KEY, [PARAMETER_ID] int NULL, [SEQUENCE] int NULL, [NAME] nvarchar(100) NULL, [DISPLAY_NAME] nvarchar(100) NULL, [DISPLAY_VALUE] nvarchar(100) NULL, [DATA_TYPE] nvarchar(20) NULL, [MIN_INPUT] nvarchar(50) NULL, [MAX_INPUT] nvarchar(50) NULL);

-- Building status, branch (text key), cost activities (Guid keys)
CREATE TABLE [RO_Building_Status] ([Bldg_Status_ID] int NOT NULL PRIMARY KEY, [Bldg_Status_Description] nvarchar(50) NULL, [GeneratesWork] bit NULL, [Bldg_Status_CanEdit] bit NULL, [Bldg_Status_Current] bit NULL, [Bldg_Status_Future] bit NULL, [Bldg_Status_FutureID] int NULL);
CREATE TABLE [RO_Building_SubStatus] ([Bldg_SubStatus_ID] int NOT NULL PRIMARY KEY, [Parent_Status_ID] int NULL, [ToBeTransferred] bit NULL, [ToBeAcquired] bit NULL, [ToBeDemolished] bit NULL);
CREATE TABLE [RO_Branch] ([Branch_ID] nvarchar(10) NOT NULL PRIMARY KEY, [Branch_Description] nvarchar(50) NULL, [Branch_Order] int NULL);
CREATE TABLE [Cost_Activity] ([Activity_ID] uniqueidentifier NOT NULL PRIMARY KEY, [Activity_Name] nvarchar(100) NULL, [Activity_Level] nvarchar(20) NULL, [Cost_Width] smallint NULL, [Unit_Width] smallint NULL, [DefaultUM] nvarchar(10) NULL, [Desc1_Name] nvarchar(50) NULL, [Desc2_Name] nvarchar(50) NULL, [Desc3_Name] nvarchar(50) NULL, [Query_Name] nvarchar(100) NULL, [EditableCosts] bit NULL, [SizeAdjustment] bit NULL, [SystemDisplay] bit NULL, [UnitsTotal] bit NULL);
CREATE TABLE [Cost_SpecificMultiplier] ([SMultiplier_ID] uniqueidentifier NOT NULL PRIMARY KEY, [Activity_Link] uniqueidentifier NULL, [SMultiplier_Name] nvarchar(50) NULL, [SMultiplier_Desc] nvarchar(255) NULL, [SMultiplier_Type] nvarchar(20) NULL);

-- Functionality assessment: sub-issues and the functional use types they are disallowed for
CREATE TABLE [RO_Functional_UseType] ([ID] int NOT NULL PRIMARY KEY, [Description] nvarchar(100) NULL);
CREATE TABLE [RO_SubIssue] ([ID] int NOT NULL PRIMARY KEY, [Issue_ID] int NULL, [Description] nvarchar(255) NULL, [Type] int NULL, [HasGreen] bit NULL, [HasAmber] bit NULL, [HasRed] bit NULL, [HasNA] bit NULL, [DensityValues] int NULL, [HelpTopicID] nvarchar(50) NULL, [Wizard_Link] int NULL);
CREATE TABLE [RO_SubIssueDisallowed] ([ID] int NOT NULL PRIMARY KEY, [SubIssueID] int NULL, [FunctionalUseTypeID] int NULL);
