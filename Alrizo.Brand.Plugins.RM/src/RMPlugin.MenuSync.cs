/*
 * These methods read the RM database tables through ApolloTable objects from CreateTable and turn
 * their rows into sync models: schedules, customers, sections, the SkyTab menu, jobs, dining
 * tables and taxes. Each model list is handed to a send callback (OnSendSchedules, SendPOSObjects,
 * OnSendTables or OnSendTaxes) together with an "upsert" or "delete" action string. Each "old
 * method" wraps the single Sync key in a list and calls its matching Params method with Upsert. In
 * most of these methods a null or empty filter list means every row, and tables are freed in
 * finally blocks through RMHelpers.FreeAndNull. BuildAndSendMenu also reads the fields
 * listDepartments, listItems and arAliasRefs after calling BuildMenu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Apollo;
using Alrizo.Brand.Interfaces;
using Alrizo.Objects;
using Newtonsoft.Json;

namespace Alrizo.Brand.Plugins
{
  public partial class RMPlugin : IBrandPlugin
  {
    /// <summary>
    /// Builds all schedule parameters required for sending pageschd.dbf contents and sends it to enterprise webapi
    /// </summary>
    /// <returns> returns BrandResult object with information regarding action result </returns>
    private BrandResult BuildAndSendScheduleParams(List<string> schedulesToSync, SyncAct action)
    {
      // This one list is reused: it first holds the delete placeholders, and after being cleared
      // it holds the schedules to upsert.
      List<Schedule> schedules = new List<Schedule>();
      BrandResult result = new BrandResult();
      RMLog("Sending schedules...");
      // A null filter becomes an empty list so that Count and Contains work below; an empty list
      // means send every schedule.
      if (schedulesToSync == null)
      {
        schedulesToSync = new List<string>();
      }
      RMLog("Sending schedules...");
      bool send_all = schedulesToSync.Count == 0; // sending all
      try {
        // delete existing schedules
        for (int i = 1;i < 40; ++i)
        {
          for (int j = 1; j < 10; ++j)
          {
            // Placeholder ids "i_j" are built for i from 1 to 39 and j from 1 to 9, which is 351
            // ids in all, so that every schedule id in that range is deleted before the current
            // ones are sent.
            Schedule delSchedule = new Schedule($"{i}_{j}",DayOfWeek.Monday);
            schedules.Add(delSchedule);
          }
        }
        RMLog("Deleting old schedules...");
        // The delete runs whatever the filter is, so even a sync of one schedule first clears the
        // whole id range. The delete's result is not kept.
        OnSendSchedules("delete", schedules);
        RMLog("Done deleting old schedules");
        // The list is cleared so that the upsert batch does not contain the placeholders.
        schedules.Clear();
        ApolloTable pagesSchedule = CreateTable(RMTables.PAGESCHD);
        try
        {
          SchedulesHelpers schedulesHelpers = new SchedulesHelpers();
          // LoadSchedules fills schedulesHelpers.schedules, a dictionary whose values are lists;
          // the loop below flattens them into one list.
          schedulesHelpers.LoadSchedules(pagesSchedule);
          foreach (List<Schedule> scheduleList in schedulesHelpers.schedules.Values)
          {
            foreach(Schedule schedule in scheduleList)
            {
              // When a filter was given, a schedule is kept only if its Id is listed exactly.
              if (send_all || schedulesToSync.Contains(schedule.Id))
              {
                schedules.Add(schedule);
              }
            }
          }
          foreach (Schedule schedule in schedules)
          {
            RMLog(schedule.ToString());
          }
          result = OnSendSchedules("upsert", schedules);
        }
        finally
        {
          RMLog("Done sending revenue schedules!");
          // This runs even when loading or sending throws, so the table is freed before the outer
          // catch records the error.
          RMHelpers.FreeAndNull(ref pagesSchedule);
        }
      }
      catch (Exception ex)
      {
        // If the exception came before the upsert, result is still the freshly built BrandResult,
        // and only the error is set on it.
        result.SetError($"Exception: [{ex.Message}]");
        RMLog("EXCEPTION when sending schedules: " + ex.Message);
      }
      return result;
    }

    //old method
    private BrandResult BuildAndSendCustomer(Sync parameters)
    {
      // A null parameters object gives an empty list, and the Params method treats that as "all
      // customers".
      List<string> cust = new List<string>();
      if (parameters != null)
      {
        cust.Add(parameters.Key);
      }
      return BuildAndSendCustomerParams(cust, SyncAct.Upsert);
    }

    /// <summary>
    /// Builds all customer parameters required for sending customer.dbf / custzip.dbf / custaddr.dbf contents and sends it to enterprise webapi
    /// </summary>
    /// <returns>returns BrandResult object with information regarding action result</returns>
    private BrandResult BuildAndSendCustomerParams(List<string> customersToSync, SyncAct action)
    {
      BrandResult result = new BrandResult();
      List<DataModel> customerModels_upsert = new List<DataModel>();
      List<DataModel> customerModels_delete = new List<DataModel>();
      Dictionary<string, Customer> dictCustomers = new Dictionary<string, Customer>();
      Customer c = null;
      // A null filter is treated like an empty one.
      if (customersToSync == null) customersToSync = new List<string>();
      try
      {
        // The delete path reads no phones or addresses; it only builds stub Customer objects that
        // carry "DELETE" as the name and the id.
        if (action == SyncAct.Delete)
        {
          // An empty list on delete is expanded into every CUST_ID in the CUSTOMER table, so a
          // delete-all sends each id explicitly. These ids are trimmed strings from the field,
          // while the upsert path formats the integer value.
          if (customersToSync.Count == 0) // need to delete all customers
          {
            ApolloTable custTable = CreateTable(RMTables.CUSTOMER);
            try
            {
              custTable.GoTop();
              while (!custTable.EOF())
              {
                customersToSync.Add(custTable.GetTrimString(CUSTOMERFields.CUST_ID));
                custTable.Skip();
              }
            }
            finally
            {
              RMHelpers.FreeAndNull(ref custTable);
            }
          }
          foreach (string customerToSync in customersToSync)
          {
            c = new Customer("DELETE", customerToSync);
            // Stubs go into customerModels_upsert because that is the list sent below, with
            // acttype set to "delete".
            customerModels_upsert.Add(c);
          }
        }
        else
        {
        ApolloTable customerFile = CreateTable(RMTables.CUSTOMER);
          ApolloTable customerPhoneFile = CreateTable(RMTables.CUSTPHON);
          ApolloTable customerAddressFile = CreateTable(RMTables.CUSTADDR);
          ApolloTable phoneTypesTable = CreateTable(RMTables.PHONETYP);
          bool send_all = customersToSync.Count == 0;
          try
          {
            int cid;
            string cid_string;
            string last_name;
            string email;
            // Only the names HOME, WORK and MOBILE are mapped, compared after ToUpper; other types
            // are skipped. If two mapped rows share a TYPE_ID, Add throws and the outer catch ends
            // the whole sync.
            Dictionary<int, PhoneType> phoneTypes = new Dictionary<int, PhoneType>();
            if (phoneTypesTable != null)
            {
              phoneTypesTable.GoTop();
              while (!phoneTypesTable.EOF())
              {
                int num = (int)phoneTypesTable.GetInteger("TYPE_ID");
                string name = phoneTypesTable.GetTrimString("NAME").ToUpper();
                if (name == "HOME")
                  phoneTypes.Add(num, PhoneType.Home);
                if (name == "WORK")
                  phoneTypes.Add(num, PhoneType.Work);
                if (name == "MOBILE")
                  phoneTypes.Add(num, PhoneType.Mobile);
                phoneTypesTable.Skip();
              }
            }
            customerFile.GoTop();
            while (!customerFile.EOF())
            {
              // The id string is the integer's decimal form (CUST_ID 42 gives "42"), so filter
              // entries must use that form. Ids of zero or less are skipped.
              cid = (int)customerFile.GetInteger(CUSTOMERFields.CUST_ID);
              cid_string = cid.ToString();
              if (cid > 0)
              {
                if (send_all || customersToSync.Contains(cid_string))
                {
                  last_name = customerFile.GetTrimString(CUSTOMERFields.LAST_NAME);
                  email = customerFile.GetTrimString(CUSTOMERFields.EMAIL);
                  // A customer without a last name is not upserted; it is queued as a delete stub,
                  // which is sent only when action is None.
                  if (string.IsNullOrEmpty(last_name))
                  {
                    customerModels_delete.Add(new Customer("DELETE", cid_string));
                  }
                  else
                  {
                    // The last name fills both the Name argument and FirstName.
                    c = new Customer(last_name, cid_string);
                    if (!String.IsNullOrEmpty(email))
                    {
                      // An email is attached only when the field is not empty.
                      c.AddEmail(new CustomerEmail(cid_string, email, Guid.Empty.ToString()));
                    }
                    c.Id = cid_string;
                    c.FirstName = last_name;
                    // This dictionary is the lookup for the address and phone passes, so customers
                    // must be read first. A repeated CUST_ID makes Add throw, which aborts the
                    // sync through the outer catch.
                    dictCustomers.Add(cid_string, c);
                  }
                }
              }
              customerFile.Skip();
            }
            customerAddressFile.GoTop();
            while (!customerAddressFile.EOF())
            {
              cid = (int)customerAddressFile.GetInteger(CUSTADDRFields.CUST_ID);
              cid_string = cid.ToString();
              if (cid > 0)
              {
                if (send_all || customersToSync.Contains(cid_string))
                {
                  // Addresses attach only to customers already in the dictionary; rows for
                  // unknown, filtered-out or nameless customers are dropped.
                  if (dictCustomers.TryGetValue(cid_string, out c))
                  {
                    CustomerAddress address = new CustomerAddress();
                    address.City = customerAddressFile.GetTrimString(CUSTADDRFields.CITY);
                    // Every address gets the country "US", since no country field is read.
                    address.Country = "US";
                    address.CustomerId = cid_string;
                    address.Id = customerAddressFile.GetTrimString(CUSTADDRFields.ADDRESS_ID);
                    address.Line1 = customerAddressFile.GetTrimString(CUSTADDRFields.ADDRESS);
                    address.PostalCode = customerAddressFile.GetTrimString(CUSTADDRFields.ZIP);
                    address.State = customerAddressFile.GetTrimString(CUSTADDRFields.STATE);
                    c.AddAddress(address);
                  }
                }
              }
              customerAddressFile.Skip();
            }
            customerPhoneFile.GoTop();
            while (!customerPhoneFile.EOF())
            {
              cid = (int)customerPhoneFile.GetInteger(CUSTPHONFields.CUST_ID);
              cid_string = cid.ToString();
              if (cid > 0)
              {
                if (send_all || customersToSync.Contains(cid_string))
                {
                  // Phones also attach only to customers collected in the first pass.
                  if (dictCustomers.TryGetValue(cid_string, out c))
                  {
                    PhoneInfo phone = new PhoneInfo();
                    phone.Id = customerPhoneFile.GetTrimString(CUSTPHONFields.PHONE_ID);
                    phone.PhoneNumber = customerPhoneFile.GetTrimString(CUSTPHONFields.PHONE);
                    PhoneType pht = PhoneType.Home;
                    phoneTypes.TryGetValue((int)customerPhoneFile.GetInteger(CUSTPHONFields.TYPE_ID), out pht);
                    phone.PhoneType = pht;
                    c.AddPhone(phone);
                  }
                }
              }
              customerPhoneFile.Skip();
            }
            // The upsert list is replaced by the collected customers, which by now carry their
            // addresses and phones.
            customerModels_upsert = new List<DataModel>(dictCustomers.Values);
          }
          finally
          {
            // All four tables are freed even if a pass throws.
            RMHelpers.FreeAndNull(ref customerFile);
            RMHelpers.FreeAndNull(ref customerPhoneFile);
            RMHelpers.FreeAndNull(ref customerAddressFile);
            RMHelpers.FreeAndNull(ref phoneTypesTable);
          }
        }
        // execute customer action (if the list is empty and action is delete, all customers will be deleted)
        string acttype = "upsert";
        // Delete maps to "delete"; None and Upsert both map to "upsert".
        if (action == SyncAct.Delete)
          acttype = "delete";

        // When the list is empty nothing is sent, and result stays the freshly built BrandResult.
        if (customerModels_upsert.Count > 0)
        {
          RMLog($"Sending '{acttype}' action on {customerModels_upsert.Count} customers...");
          // The returned result is whatever the delegate returns; the null-conditional call gives
          // null when no handler is assigned.
          result = SendPOSObjects?.Invoke(acttype, customerModels_upsert, "customer");
        }
        else
        {
          RMLog("No customers to delete. Specify customer Ids in the sync parameters.");
        }
        RMLog("Done sending customers!");
        // Nameless customers are deleted only when action is None, and that send's result is
        // discarded, so the returned result reflects the main send only.
        if (action == SyncAct.None && customerModels_delete.Count > 0)
        {
          RMLog($"Deleting {customerModels_delete.Count} empty customers");
          SendPOSObjects?.Invoke("delete", customerModels_delete, "customer");
        }
      }
      catch (Exception ex)
      {
        RMLog("Exception when sending customers: " + ex.Message);
        result.SetError($"Exception: [{ex.Message}]");
      }
      return result;
    }


    //old method
    private BrandResult BuildAndSendSection(Sync parameters)
    {
      // A null parameters object gives an empty list, which the Params method treats as all
      // sections.
      List<string> groups = new List<string>();
      if (parameters != null)
      {
        groups.Add(parameters.Key);
      }
      return BuildAndSendSectionParams(groups, SyncAct.Upsert);
    }
    /// <summary>
    /// Builds all section parameters required for creating pagegrp.dbf and sends it to enterprise webapi
    /// </summary>
    /// <returns> returns BrandResult object with information regarding action result </returns>
    private BrandResult BuildAndSendSectionParams(List<string> sectionsToSync, SyncAct action)
    {
      BrandResult Result = new BrandResult();
      List<DataModel> groups = new List<DataModel>();
      Section group = null;
      try
      {
        // If GoTop fails, the file is treated as missing: nothing is sent and Result stays the
        // freshly built BrandResult.
        bool groupFileOpen = true;
        ApolloTable groupFile = CreateTable("TBLGRP01.DBF");
        try
        {
          try
          {
            groupFile.GoTop();
          }
          catch (Exception)
          {
            groupFileOpen = false;
          }
          if (groupFileOpen)
          {
            while (!groupFile.EOF())
            {
              string groupNumber = groupFile.GetTrimString(TBLGRPFields.TCFG_NO);
              // Matching uses the trimmed TCFG_NO string; a null or empty filter takes every
              // group.
              if (sectionsToSync == null || sectionsToSync.Count == 0 || sectionsToSync.Contains(groupNumber))
              {
                group = new Section();
                group.Id = groupNumber;
                string groupName = groupFile.GetTrimString(TBLGRPFields.TCFG_DESC);
                // A blank description becomes "Section 7" for group 7, and that text is used as
                // both the name and the description.
                if (groupName == "")
                  groupName = $"Section {group.Id}";
                group.Name = groupName;
                group.Description = groupName;
                groups.Add(group);
              }
              groupFile.Skip();
            }
            // execute group action
            string acttype = "upsert";
            if (action == SyncAct.Delete)
              acttype = "delete";
            // A delete sends full Section objects, not stubs, with the "delete" action.
            Result = SendPOSObjects?.Invoke(acttype, groups, "section");
          }
        }
        finally
        {
          RMHelpers.FreeAndNull(ref groupFile);
        }
      }
      catch (Exception ex)
      {
        RMLog("Exception when sending sections: " + ex.Message);
        Result.SetError($"Exception: [{ex.Message}]");
      }
      return Result;
    }

    /// <summary>
    /// Builds all menu parameters required for creating pages.dbf / items.dbf contents and sends it to enterprise webapi
    /// </summary>
    /// <returns> returns BrandResult object with information regarding action result </returns>
    private BrandResult BuildAndSendMenu()
    {
      BrandResult Result = new BrandResult();
      RMLog("Sending SkyTabMenu...");

      List<DataModel> menus = new List<DataModel>();
      // This single menu, with SKYTAB_MENU_NAME as both id and name, holds every department,
      // whether it comes from the XML or from the database.
      Menu menu = new Menu();
      menus.Add(menu);
      menu.Id = RMConsts.SKYTAB_MENU_NAME;
      menu.Name = RMConsts.SKYTAB_MENU_NAME;
      menu.Departments = new List<MenuDepartment>();
      List<string> addedDepartments = new List<string>(); // list to keep track of added departments - departments can be inserted either from skytabmenu.xml file or from database
      List<string> skipDepartments = new List<string>(); // added departments that should be skipped when adding from database
      // PAGES is opened for the whole method and read by record number through Go(pageNum). It is
      // freed in the outer finally.
      ApolloTable pagesFile = CreateTable(RMTables.PAGES);

      bool foundCustomMenu = false;
      try
      {
        // BuildMenu is called before listDepartments, listItems and arAliasRefs are read below.
        BuildMenu();
        // The large default pushes the excluded menu-page range far above any real page when
        // PIZZADEF has no rows. Otherwise MENU_PAGE is read from the table's current record.
        int menuPage = 10000000;
        ApolloTable pizzaFile = CreateTable(RMTables.PIZZADEF);
        try
        {
          if (pizzaFile.RecCount() > 0)
            menuPage = (int)pizzaFile.GetInteger("MENU_PAGE");
        }
        finally
        {
          RMHelpers.FreeAndNull(ref pizzaFile);
        }

        // dbName is concatenated directly, so any path separator must already be part of dbName.
        string fileName = dbName + "SkyTabMenu.xml";
        try
        {
          if (File.Exists(fileName))
          {
            var xml = XDocument.Load(fileName);

            IEnumerable<XElement> MenuPages = null;
            try
            {
              // If SkyTabMenu or Pages is missing, the null source makes the query throw. The
              // empty catch swallows that, MenuPages stays null, and the XML is ignored.
              MenuPages = from element in xml
                            .Element("SkyTabMenu")?.Element("Pages")?.Elements("Page")
                          select element;
            }
            catch
            {
            }
            // Synthesized department ids start here: the first custom or inactive page gets
            // "100000" and the next gets "100001".
            int nextPage = 100000;
            if (MenuPages != null)
            {
              bool customMenu;
              foreach (XElement element in MenuPages) // tabs
              {
                var RMpages = from groups in element.Elements("RMPages").Elements("RMPage")
                              select groups;
                foreach (XElement xpage in RMpages)  // pages
                {
                  customMenu = false; // true - if page was custom created in BrandMenuApp
                  // A missing PageNum or Descript element throws, and the catch further down then
                  // abandons the XML and falls back to the database departments.
                  string sPageNo = xpage.Element("PageNum").Value;
                  string grp = xpage.Element("Descript").Value;
                  Department department;

                  // A non-numeric PageNum throws FormatException, which is handled the same way.
                  int pageNum = System.Convert.ToInt32(sPageNo);
                  bool inactive = false;
                  // For positive pages the PAGES record number equals the page number, so the
                  // inactive flag and PAGE_NAME come from the database and override the XML
                  // Descript.
                  if (pageNum > 0)
                  {
                    pagesFile.Go(pageNum);
                    inactive = pagesFile.GetBoolean(PAGESFields.INACTIVE);
                    grp = pagesFile.GetTrimString(PAGESFields.PAGE_NAME);
                  }

                  // The non-short-circuit | evaluates both operands. Page "0" or an inactive page
                  // becomes a custom department with a new id and an empty name, so it gets no
                  // items.
                  if (sPageNo == "0" | inactive)
                  {
                    department = new Department();
                    department.Id = nextPage.ToString();
                    sPageNo = department.Id;
                    department.Name = "";
                    nextPage++;
                    customMenu = true;
                  }
                  else
                    department = listDepartments.Find(d => d.Id == sPageNo);
                  if (department != null)
                    grp = department.Name;

                  // The page range of menuPage is excluded. For example, menuPage 5 gives the
                  // bounds 120 and 150, so pages 121 to 149 are skipped.
                  bool bMenu = pageNum > (menuPage - 1) * 30 && pageNum < menuPage * 30;

                  // Pages 121 to 240 are never added.
                  if (pageNum < 121 || pageNum > 240)  // exclude pages menu altering deals
                  if (!skipDepartments.Contains(sPageNo))
                  {
                    if (!bMenu)
                    {

                      // add new department
                      MenuDepartment dept = new MenuDepartment();
                      dept.DepartmentId = sPageNo;
                      dept.Name = grp;
                      dept.Items = new List<MenuItem>();
                      menu.Departments.Add(dept);
                      addedDepartments.Add(sPageNo);


                      // Page p covers alias slots (p-1)*30+1 to p*30; page 3, for example, reads
                      // arAliasRefs[61] to arAliasRefs[90].
                      if (!customMenu) // load items in default RM menu pages
                      {
                        int start = (pageNum - 1) * 30 + 1;
                        for (int i = start; i < start + 30; i++)
                        {
                          // Slots outside arAliasRefs are skipped instead of throwing.
                          if (i < 0 || i >= arAliasRefs.Length)
                            continue;
                          string code = arAliasRefs[i];
                          Item item = listItems.Find(x => x.Id == code);
                          if (item != null)
                          {
                            if (item.GetMeta(RMConsts.AvailableForSkyTabOrdering).Value != false.ToString()) // if item is not available for skytab ordering, dont insert it
                            {
                              MenuItem menuItem = new MenuItem();
                              menuItem.ItemId = item.Id;
                              menuItem.Name = item.Name;
                              dept.Items.Add(menuItem);
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
              // The XML menu is used only if it produced at least one department.
              foundCustomMenu = menu.Departments.Count > 0;
            }
          }
        }
        catch(Exception ex)
        {
          RMLog($"Exception when processing SkyTabMenu.xml: " + ex.Message);
          // Departments added before the error stay in menu.Departments and addedDepartments, so
          // the fallback below skips their ids.
          foundCustomMenu = false;
          // continue and execute the default menu inserting
        }

        // The fallback runs when the file is absent or gave no departments, and builds departments
        // from listDepartments.
        if (!File.Exists(fileName) || !foundCustomMenu)
        {
          foreach (Department department in listDepartments)
          {
            // Every department id must parse as an int; otherwise the outer catch ends the method
            // without sending anything.
            int pageNum = System.Convert.ToInt32(department.Id);
            bool bMenu = pageNum > (menuPage - 1) * 30 && pageNum < menuPage * 30;

            if (pageNum < 121 || pageNum > 240)  // exclude pages menu altering deals
            if (!skipDepartments.Contains(department.Id))
            {
              if (!bMenu)
              {
                // check that department is not inactive
                bool inactive = false;
                if (pageNum > 0)
                {
                  pagesFile.Go(pageNum);
                  inactive = pagesFile.GetBoolean(PAGESFields.INACTIVE);
                }

                // Departments already added from the XML and pages flagged inactive in PAGES are
                // skipped.
                if (!addedDepartments.Contains(department.Id) && !inactive)
                {
                  // add new department
                  MenuDepartment dept = new MenuDepartment();
                  dept.DepartmentId = department.Id;
                  dept.Name = department.Name;
                  dept.Items = new List<MenuItem>();
                  menu.Departments.Add(dept);
                  int start = (pageNum - 1) * 30 + 1;
                  for (int i = start; i < start + 30; i++)
                  {
                    try
                    {
                      // Here an out-of-range slot throws and the empty catch skips it, so each
                      // slot fails on its own.
                      string code = arAliasRefs[i];
                      Item item = listItems.Find(x => x.Id == code);
                      if (item != null)
                      {
                        if (item.GetMeta(RMConsts.AvailableForSkyTabOrdering).Value != false.ToString()) // if item is not available for skytab ordering, dont insert it
                        {
                          MenuItem menuItem = new MenuItem();
                          menuItem.ItemId = item.Id;
                          menuItem.Name = item.Name;
                          dept.Items.Add(menuItem);
                        }
                      }
                    }
                    catch
                    {
                    }
                  }
                }
              }
            }
          }
        }

        // The whole menu goes out as one upsert, and Result is whatever the delegate returns.
        Result = SendPOSObjects?.Invoke("upsert", menus, "menu");
        RMLog("SkyTab Menu uploaded.");
      }
      catch(Exception cx)
      {
        RMLog($"Exception in BuildAndSendMenu: " + cx.Message);
        Result.SetError(cx.Message);
      }
      finally
      {
        RMHelpers.FreeAndNull(ref pagesFile);
      }
      return Result;
    }

    // old method
    private BrandResult BuildAndSendJobs(Sync parameters)
    {
      // A null parameters object gives an empty list, which the Params method treats as all jobs.
      List<string> jobs = new List<string>();
      if (parameters != null)
      {
        jobs.Add(parameters.Key);
      }
      return BuildAndSendJobsParams(jobs, SyncAct.Upsert);
    }

    /// <summary>
    /// Builds all jobs parameters required for creating jobclass.dbf contents and sends it to enterprise webapi
    /// </summary>
    /// <returns> returns BrandResult object with information regarding action result </returns>
    private BrandResult BuildAndSendJobsParams(List<string> jobsToSync, SyncAct action)
    {
      List<DataModel> jobs = new List<DataModel>();
      // This method has no catch, so errors from opening, reading or sending reach the caller
      // instead of being set on a BrandResult.
      ApolloTable jobClassFile = CreateTable(RMTables.JOBCLASS);

      try
      {
        // 2. create jobs list
        jobClassFile.GoTop();
        while (!jobClassFile.EOF())
        {
          string jclass = jobClassFile.GetTrimString(JOBCLASSFields.JOB_DESC);
          int jobNo = (int)jobClassFile.GetInteger(JOBCLASSFields.JOB_NO);
          string j = jobNo.ToString();
          // The filter matches the job number's decimal string.
          if (jobsToSync == null || jobsToSync.Count == 0 || jobsToSync.Contains(j))
          {
            if (string.IsNullOrEmpty(jclass))
            {
              // A blank description becomes "Job (5)" for job number 5.
              jclass = $"Job ({jobNo})";
            }
            Job job = new Job(true, jobNo.ToString(), jclass);
            jobs.Add(job);
          }
          jobClassFile.Skip();
        }
      }
      finally
      {
        if (jobClassFile != null)
          RMHelpers.FreeAndNull(ref jobClassFile);
      }
      // 3. execute jobs action
      string acttype = "upsert";
      if (action == SyncAct.Delete)
        acttype = "delete";
      // The delegate's result is returned directly, and it is null when no handler is assigned.
      return SendPOSObjects?.Invoke(acttype, jobs, "job");
    }

    // Old method!!!
    private BrandResult BuildAndSendTable(Sync parameters)
    {
      // A null parameters object gives an empty list, which the Params method treats as all
      // tables.
      List<string> tableNames = new List<string>();
      if (parameters != null)
      {
        tableNames.Add(parameters.Key);
      }
      return BuildAndSendTableParams(tableNames, SyncAct.Upsert);
    }
    private BrandResult BuildAndSendTableParams(List<string> tablesToSync, SyncAct action)
    {
      Table table = null;
      List<Table> tables = new List<Table>();
      List<Table> inactiveTables = new List<Table>();
      BrandResult Result = new BrandResult();
      try
      {
        // If STAT11.DBF cannot be positioned, this is logged and an empty upsert is still sent
        // below.
        ApolloTable statFile = CreateTable("STAT11.DBF");
        try
        {
          bool tablesok = true;
          try
          {
            statFile.GoTop();
          }
          catch (Exception)
          {
            tablesok = false;
          }
          if (tablesok)
          {
            while (!statFile.EOF())
            {
              string tableNo = statFile.GetTrimString(STATFields.TABLE_NO);
              // A table counts as active only if it is enabled, not locked, has BTN_SHAPE below 4
              // and has a positive TABLE_GRP.
              if (statFile.GetBoolean(STATFields.TABLE_ENAB) &&
                  !statFile.GetBoolean(STATFields.TABLE_LOCK) &&
                  statFile.GetInteger(STATFields.BTN_SHAPE) < 4 &&
                  statFile.GetInteger(STATFields.TABLE_GRP) > 0
                 )
              {
                if (tablesToSync == null || tablesToSync.Count == 0 || tablesToSync.Contains(tableNo))
                {
                  table = new Table();
                  table.Id = tableNo;
                  table.Name = statFile.GetTrimString(STATFields.TABLE_NAME);
                  if (table.Name == "")
                    table.Name = table.Id;
                  table.Description = statFile.GetTrimString(STATFields.TABLE_DESC);
                  // The table's group number, as a trimmed string, links it to its section.
                  table.SectionId = statFile.GetTrimString(STATFields.TABLE_GRP);
                  tables.Add(table);
                }
              }
              else
              {
                // Inactive tables are collected whatever tablesToSync contains, so even a filtered
                // sync deletes every inactive table.
                table = new Table();
                table.Id = tableNo;
                table.Name = statFile.GetTrimString(STATFields.TABLE_NAME);
                if (table.Name == "")
                  table.Name = table.Id;
                table.Description = statFile.GetTrimString(STATFields.TABLE_DESC);
                table.SectionId = statFile.GetTrimString(STATFields.TABLE_GRP);
                inactiveTables.Add(table);
              }
              statFile.Skip();
            }
          }
          else
          {
            RMLog("Cannot send table info: cannot find or open STAT11.DBF");
          }
        }
        finally
        {
          RMHelpers.FreeAndNull(ref statFile);
        }
        RMLog("Sending tables...");
        foreach (Table t in tables)
        {
          RMLog(t.ToString());
        }
        // The returned Result comes from this upsert only; the result of the delete below is
        // discarded.
        Result = OnSendTables("upsert", tables);
        if (inactiveTables.Count > 0)
        {
          RMLog($"Sending delete action on {inactiveTables.Count} tables...");
          foreach (Table t in inactiveTables)
          {
            RMLog(t.ToString());
          }
          OnSendTables("delete", inactiveTables);
        }
        RMLog("Done sending tables!");
      }
      catch (Exception ex)
      {
        RMLog("Exception when sending tables: " + ex.Message);
        Result.SetError($"Exception: [{ex.Message}]");
      }
      return Result;
    }


    #region TAX

    //old method
    private BrandResult BuildAndSendTax(Sync parameters)
    {
      // A null parameters object gives an empty list, which the Params method treats as all taxes.
      List<string> taxes = new List<string>();
      if (parameters != null)
      {
        taxes.Add(parameters.Key);
      }
      return BuildAndSendTaxParams(taxes, SyncAct.Upsert);
    }

    /// <summary>
    /// Builds taxes parameters and sends them to enterprise webapi
    /// </summary>
    private BrandResult BuildAndSendTaxParams(List<string> taxesToSync, SyncAct action)
    {
      Tax tax = null;
      List<Tax> taxes = new List<Tax>();
      BrandResult result = new BrandResult();
      if (taxesToSync == null)
      {
        taxesToSync = new List<string>();
      }
      bool send_all = taxesToSync.Count == 0; // sending all
      try
      {
        // Pass 1 reads TAXTBL and pass 2 reads TAXTBL2, both through the same TAXTBLFields layout.
        for (int s = 1; s <= 2; s++)
        {
          string tableName = RMTables.TAXTBL;
          if (s == 2)
            tableName = RMTables.TAXTBL2;
          ApolloTable taxFile = CreateTable(tableName);
          try
          {
            taxFile.GoTop();
            while (!taxFile.EOF())
            {
              string name = taxFile.GetTrimString(TAXTBLFields.TAX_DESC);
              if (name == "")
                name = "[NOT DEFINED]";
              // The id joins the pass number and the record number: record 3 of the second table
              // becomes "2_3". Ids therefore depend on a row's position in its file.
              string taxId = s.ToString() + "_" + taxFile.RecNo;
              // The percent is scaled by 10000 and rounded to the nearest int, with ties going to
              // the even value; 8.25 becomes 82500.
              int value = System.Convert.ToInt32(taxFile.GetDouble(TAXTBLFields.TAX_PCT) * 10000);
              bool vat = taxFile.GetBoolean(TAXTBLFields.TAX_VAT);
              if (send_all || taxesToSync.Contains(taxId))
              {
                tax = new Tax(true,
                  taxId,
                  name,
                  value,
                  vat
                );
                // TAX_ROUND is carried as numeric metadata holding the field's trimmed text.
                tax.AddMeta("TAX_ROUND", "TAX_ROUND", MetadataType.Number, taxFile.GetTrimString(TAXTBLFields.TAX_ROUND));
                taxes.Add(tax);
              }
              taxFile.Skip();
            }
          }
          finally
          {
            RMHelpers.FreeAndNull(ref taxFile);
          }
        }
        RMLog("Sending taxes...");
        foreach (Tax t in taxes)
        {
          RMLog(t.ToString());
        }
        // Nothing is sent for any action other than Upsert, None or Delete; the returned result
        // is the send outcome.
        if (action == SyncAct.Upsert || action == SyncAct.None)
          result = OnSendTaxes("upsert", taxes);
        if (action == SyncAct.Delete)
          result = OnSendTaxes("delete", taxes);
        RMLog("Done sending taxes!");
      }
      catch (Exception ex)
      {
        result.SetError($"Exception: [{ex.Message}]");
        RMLog("Exception when sending taxes: " + ex.Message);
      }
      return result;
    }
    #endregion

    /// <summary>
    /// An explicit Key wins; otherwise every session of the RepData records in the StartDate to
    /// EndDate range is listed. Null parameters give an empty list, and RepData is loaded and
    /// refreshed even when Key is used.
    /// </summary>
    private List<string> GetSessionsListFromSyncParameters(Sync parameters)
    {
      List<string> sessionNumbers = new List<string>();
      if (parameters != null)
      {
        RepData rpd = new RepData(dbName);
        rpd.RefreshData();
        if (!string.IsNullOrEmpty(parameters.Key))
        {
          sessionNumbers.Add(parameters.Key);
        }
        else
        {
          foreach (RepRecord rr in rpd.RecordsForDateRange(parameters.StartDate, parameters.EndDate))
          {
            sessionNumbers.Add(rr.SessionNo.ToString());
          }
        }
      }
      return sessionNumbers;
    }

    //old method
    private BrandResult BuildAndSendTimecard(Sync parameters)
    {
      // Sessions are resolved from the sync parameters first, and then sent as an upsert.
      List<string> sessionNumbers = GetSessionsListFromSyncParameters(parameters);
      return BuildAndSendTimecardParams(sessionNumbers, SyncAct.Upsert);
    }
  }
}
