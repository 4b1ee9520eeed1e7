using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers;
using ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Modules;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
	public partial class ScenarioManager : IDisposable
	{
		[Flags]
		public enum ScenarioManagerUsage
		{
			Generate = 1,
			Prioritize = 2,
			Fund = 4
		}


		public class SetupScenarioManager
		{
			private readonly LookupDataManager _lookupManager;
			private readonly OrganizationHeirarchy mainOrg;

			public SetupScenarioManager(LookupDataManager lookupManager, OrganizationHeirarchy mainOrg)
			{
				this._lookupManager = lookupManager;
				this.mainOrg = mainOrg;
			}

			public void AddDesignLifeInformation()
			{
				// Key = Hvac, Key = Cmc
				HashSet<HashSet<HashSet<HashSet<Component_Section>>>> setOfSectionsSetsByCmcByHvacByRsl =
					mainOrg.AllSections.GroupBy(s0 => s0.Component.System.Facility.Site.Organization_Building.RSL_Set)
						.Select(g => g.GroupBy(s1 => s1.Component.System.Facility.Complex.Organization_Building.HVAC_Zone)
							.Select(g1 => g1.GroupBy(s2 => s2.SEC_CMC_LINK)
								.Select(g2 => g2.ToHashSet()).ToHashSet()).ToHashSet()).ToHashSet();
				_lookupManager.ParallelExceptionWrapper(exceptions =>
				{
					Parallel.ForEach(setOfSectionsSetsByCmcByHvacByRsl,
						sectionSetByCmcByHvacByRsl =>
						{
							RSL_Set rslSet =
								sectionSetByCmcByHvacByRsl.First().First().First().Component.System.Facility.Site.Organization_Building.RSL_Set;

							HashSet<RSL_Record> rslByReferenceLevel = rslSet.RSL_Records.Where(r => r.ReferenceLevel.Value == (int)ReferenceLevel.Level.ComponentSection).ToHashSet();

							Parallel.ForEach(sectionSetByCmcByHvacByRsl,
								sectionsSetsByCmcByHvac =>
								{
									int hvacZone =
										sectionsSetsByCmcByHvac.First().First().Component.System.Facility.Complex.Organization_Building
											.HVAC_Zone.Value;
									//Find the RSL Records on HVAC Zone or Zero
									HashSet<RSL_Record> rslByHvac = rslByReferenceLevel.Where(r => (r.HVACZone.HasValue ? ((r.HVACZone.Value == hvacZone) || (r.HVACZone.Value == 0)) : true)).ToHashSet();
									Parallel.ForEach(sectionsSetsByCmcByHvac,
										sectionsSetsByCmc =>
										{
											int cmcId = sectionsSetsByCmc.First().SEC_CMC_LINK.Value;
											RSL_Record rslRecordByCMC = null;
											try
											{
												rslRecordByCMC = rslByHvac.Where(r => r.Key1.Value == cmcId).OrderByDescending(r => r.HVACZone == hvacZone).First();
											}
											catch (Exception)
											{
												exceptions.Enqueue(new Exception($"Invalid Design Life for CMC Id {cmcId}, HVAC Zone {hvacZone}, Service Life Book {rslSet.RSLSet_ID} ."));
											}

											Parallel.ForEach(sectionsSetsByCmc,
												sectionWithCMC =>
												{
													sectionWithCMC.DesignLife = rslRecordByCMC;
												});
										});
								});
						});
				}, "One or more Design Life records are invalid for the configured Service Life Book.");
			}

			public void AddLookupCMCInformation()
			{
				_lookupManager.ParallelExceptionWrapper(exceptions =>
				{
					Parallel.ForEach(mainOrg.AllSections,
						s =>
						{
							HashSet<CMC_Family> allCiFamiliesForCmc = null;
							CMC_Family allCmcsCiFamily = null;
							ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine.Managers.LookupItem<int> ciFamily;
							try
							{
								allCiFamiliesForCmc = _lookupManager.GetCMCFamily(s.SEC_CMC_LINK ?? 0).ToHashSet();
								allCmcsCiFamily = allCiFamiliesForCmc.FirstOrDefault(x => x.Component == _lookupManager.GetROComponent(s.Component.SYS_COMP_COMP_LINK ?? -1));
							}
							catch (Exception)
							{
								Debug.WriteLine($"could not find CMC.COMP for cmc {s.SEC_CMC_LINK} and component {s.Component.SYS_COMP_COMP_LINK}");
							}

							
							if (allCmcsCiFamily == null)
							{
								ciFamily = new LookupItem<int>(
									_lookupManager.ROCMCs.First(c => s.SEC_CMC_LINK == c.ID).CMC_DESC,
									-1);
							}
							else
							{
								ciFamily = _lookupManager.GetCIFamily(allCmcsCiFamily.CI_FAMILY_ID);
							}


							if (ciFamily.Label == string.Empty)
							{
								exceptions.Enqueue(
									new Exception($"Component Index is undefined. {{Name: \"{s.Name}\", SectionId: \"{s.ID}\", CMC: \"{ciFamily.Label}\" }}"));
							}

							s.CiFamily = ciFamily;
						});
				}, "One or more Section CMC's are missing Component Index.");
			}

			public void AddLookupComponentLinks()
			{
				_lookupManager.ParallelExceptionWrapper(exceptions =>
			{
				Parallel.ForEach(mainOrg.AllComponents,
					c =>
					{
						try
						{
							c.RO_Component =
								_lookupManager.ROComponents.First(r => c.SYS_COMP_COMP_LINK == r.COMP_ID);
						}
						catch (Exception)
						{
							exceptions.Enqueue(new Exception($"Invalid Component Link {c.SYS_COMP_COMP_LINK}"));
						}
					});
				}, "One or more Component lookup records are invalid.");
			}

			public void AddPaintedYears()
			{
				_lookupManager.ParallelExceptionWrapper(exceptions =>
				{
					Parallel.ForEach(mainOrg.AllSections, s =>
					{
						if (s.Painted)
						{
							if (!s.YearPainted.HasValue)
							{
								exceptions.Enqueue(new Exception($"Painted SectionId missing paint year {s.ID.ToString()}. "));
							}
						}
					});
				}, "One or more painted Sections missing paint year.");
			}

			public void AddFacilityUseTypes()
			{

				_lookupManager.ParallelExceptionWrapper(exceptions =>
				{
					var facilitiesByOrg = mainOrg.AllFacilities.Where(f => f.RO_Usetype == null).ToHashSet();
					var setsOfFacilitiesByUseType = facilitiesByOrg.GroupBy(f => f.CategoryCode_Link).Select(f => f.ToHashSet()).ToHashSet();
					Parallel.ForEach(setsOfFacilitiesByUseType, facilitiesByUseType =>
					{
						RO_Usetype useType = null;
						try
						{
							useType =
								_lookupManager.ROUsetypes.First(r => r.USETYPE_ID == facilitiesByUseType.First().CategoryCode_Link);
						}
						catch (Exception)
						{
							exceptions.Enqueue(new Exception($"Invalid Building Category {facilitiesByUseType.First().CategoryCode_Link}."));
						}
						Parallel.ForEach(facilitiesByUseType, f => { f.RO_Usetype = useType; });
					});
				},"One or more Facility Use Types are missing.");
			}

			public void AddSectionCMCs()
			{
				_lookupManager.ParallelExceptionWrapper(exceptions =>
				{
					HashSet<Component_Section> mainOrgSectionsWithoutCMC = mainOrg.AllSections.Where(s => s.RO_CMC == null).ToHashSet();
					HashSet<HashSet<Component_Section>> setsOfSectionsByCMC = mainOrgSectionsWithoutCMC.GroupBy(s => s.SEC_CMC_LINK).Select(s => s.ToHashSet()).ToHashSet();
					Parallel.ForEach(setsOfSectionsByCMC,
						sectionsByCMC =>
						{
							RO_CMC cmc = null;
							try
							{
								cmc = _lookupManager.ROCMCs.First(r => r.ID == sectionsByCMC.First().SEC_CMC_LINK);

							}
							catch (Exception)
							{
								exceptions.Enqueue(new Exception($"Invalid CMC {sectionsByCMC.First().SEC_CMC_LINK}"));

							}
							Parallel.ForEach(sectionsByCMC, s => { s.RO_CMC = cmc; });
						});
				}, "One or more Section CMC's are missing.");
			}

			public void AddWorkItemNewTypes(HashSet<HashSet<ComponentSectionWorkItem>> setsOfComponentSectionWorkItemsByNewCMCLink, ConcurrentQueue<Exception> exceptions)
			{
				Parallel.ForEach(setsOfComponentSectionWorkItemsByNewCMCLink,
					workItemsByNewCMC =>
					{
						RO_CMC cmc = null;
						try
						{
							cmc = _lookupManager.ROCMCs.First(r => r.ID == workItemsByNewCMC.First().NewCMCLink);
						}
						catch (Exception)
						{
							exceptions.Enqueue(new Exception($"Invalid CMC id: {workItemsByNewCMC.First().NewCMCLink}."));
						}
						Parallel.ForEach(workItemsByNewCMC, w => { w.NewType = cmc; });
					});
			}

			public void AddWorkItemOriginalTypes(HashSet<HashSet<ComponentSectionWorkItem>> setsOfComponentSectionWorkItemsByOldCMCLink, ConcurrentQueue<Exception> exceptions)
			{
				Parallel.ForEach(setsOfComponentSectionWorkItemsByOldCMCLink,
					workItemsByOriginalCMC =>
					{
						RO_CMC cmc = null;
						try
						{
							cmc = _lookupManager.ROCMCs.First(r => r.ID == workItemsByOriginalCMC.First().OldCMCLink);
						}
						catch (Exception)
						{
							exceptions.Enqueue(new Exception($"Invalid CMC id: {workItemsByOriginalCMC.First().OldCMCLink}."));
						}
						Parallel.ForEach(workItemsByOriginalCMC, w => { w.OriginalType = cmc; });
					});
			}
		}
	}
}
