using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity._Extensions;

namespace Calvovia.EntArch.Repository.Factories
{
    /// <summary>
    /// Rozšiřující metody pro EntArchElement - tvorba listů stromové struktury
    /// </summary>
    public static class EntArchFactoryElementLeafs
    {
        /// <summary>
        /// Vygeneruje Atribut elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Datový typ</param>
        /// <param name="stereotype">Stereotyp</param>
        /// <param name="alias">Zkratka</param>
        /// <param name="defaultValue">Výchozí hodnota</param>
        /// <param name="scope">Viditelnost (enum Visibility)</param>
        /// <returns>Nový atribut</returns>
        public static async Task<EntArchAttribute> InsertAttributeAsync(this EntArchElement parent, string name, string type = "int", string stereotype = "", string alias = "", string defaultValue = "", Visibility scope = Visibility.Private)
        {
            // tvorba pohledu "poslední minulý"
            var currentAttributes = await parent.GetAttributesAsync(false);
            // TreePos of the new attribute is one past the highest existing one, so it sorts last;
            // with no attributes the start value -1 makes the first one 0. Example: positions 0,
            // 1, 4 give 5. Two concurrent inserts can read the same maximum and get the same
            // position.
            var maxTpos = currentAttributes.Any() ? currentAttributes.Max(x => x.TreePos) : -1;

            // Type defaults to "int" and visibility to private; the empty-string defaults are
            // stored as given, not turned into null.
            EntArchAttribute attribute = new EntArchAttribute()
            {
                Name = name,
                Type = type,
                Stereotype = stereotype,
                Alias = alias,
                Visibility = scope,
                Default = defaultValue,
                // nový zápis bude na konci
                TreePos = ++maxTpos
            };

            // InsertAsync reports failure by returning a message and success by returning null, so
            // a non-null value of any content, even an empty string, counts as an error.
            string message = await parent.InsertAsync(attribute);
            // The failure is raised as InvalidOperationException carrying the repository's
            // message, so callers never get back an object that was not recorded.
            if (message is not null) throw new InvalidOperationException(message);

            return attribute;
        }


        /// <summary>
        /// Vygeneruje Operaci elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="returnType">Návratový datový typ</param>
        /// <param name="scope">Viditelnost (enum Visibility)</param>
        /// <returns>Nová operace</returns>
        public static async Task<EntArchOperation> InsertOperationAsync(this EntArchElement parent, string name, string returnType = "void", Visibility scope = Visibility.Public)
        {
            // tvorba pohledu "poslední minulý"
            var currentOperations = await parent.GetOperationsAsync(false);
            // Operations are numbered apart from attributes. The highest existing TreePos plus one
            // puts the new operation last, and an element with no operations starts at 0.
            var maxTpos = currentOperations.Any() ? currentOperations.Max(x => x.TreePos) : -1;
            // Concurrency is always set to "Sequential" here and cannot be chosen through this
            // method.
            EntArchOperation operation = new EntArchOperation()
            {
                Name = name,
                ReturnType = returnType,
                Scope = scope,

                // nový zápis bude na konci
                TreePos = ++maxTpos,

                // výchozí "spolubežnost" je sekvenční
                Concurrency = "Sequential"
            };

            // As with attributes, only a null message means the insert succeeded.
            string message = await parent.InsertAsync(operation);
            if (message is not null) throw new InvalidOperationException(message);

            return operation;
        }

        /// <summary>
        /// Vygeneruje Issue elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="reporter">Kdo nahlásil</param>
        /// <param name="status">Stav (enum IssueStatus)</param>
        /// <param name="priority">Priorita (enum Priority)</param>
        /// <param name="completedBy">Kdo vyřešil</param>
        /// <param name="resolvedOn">Datum vyřešení</param>
        /// <returns>Nové issue</returns>
        public static async Task<EntArchIssue> InsertIssueAsync(this EntArchElement parent, string name, string reporter, IssueStatus status = IssueStatus.New, Priority priority = Priority.Low, string completedBy = "", DateOnly? resolvedOn = null)
        {
            // Type is fixed to "Issue" and DateReported is today's local date. The status goes
            // through ToName while the priority uses the enum's plain ToString, so the two can be
            // written in different text forms.
            EntArchIssue issue = new EntArchIssue()
            {
                Name = name,
                Type = "Issue",
                Status = status.ToName(),
                Priority = priority.ToString(),
                Resolver = completedBy,
                DateResolved = resolvedOn,
                DateReported = DateOnly.FromDateTime(DateTime.Now),
                Reporter = reporter
            };

            // A non-null message aborts with InvalidOperationException, and the issue is not
            // returned.
            string message = await parent.InsertAsync(issue);
            if (message is not null) throw new InvalidOperationException(message);

            return issue;
        }

        /// <summary>
        /// Vygeneruje Požadavek elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="notes">Poznámky</param>
        /// <param name="status">Stav (enum RequirementStatus)</param>
        /// <param name="difficulty">Obtížnost (enum RequirementDifficulty)</param>
        /// <param name="priority">Priorita (enum Priority)</param>
        /// <param name="stability">Stabilita (enum RequirementStability)</param>
        /// <param name="type">Typ (enum RequirementType)</param>
        /// <returns>Nový požadavek</returns>
        public static async Task<EntArchRequirement> InsertRequirementAsync(this EntArchElement parent, string name, string notes = "", RequirementStatus status = RequirementStatus.Proposed, RequirementDifficulty difficulty = RequirementDifficulty.Medium, Priority priority = Priority.Medium, RequirementStability stability = RequirementStability.Moderate, RequirementType type = RequirementType.Functional)
        {
            // Every enum is stored as its member name through ToString, and LastUpdate takes the
            // local time at creation, not UTC.
            EntArchRequirement requirement = new EntArchRequirement()
            {
                Name = name,
                Type = type.ToString(),
                Status = status.ToString(),
                Priority = priority.ToString(),
                Stability = stability.ToString(),
                LastUpdate = DateTime.Now,
                Difficulty = difficulty.ToString(),
                Notes = notes
            };

            // Only a null message means success, and any other value is thrown.
            string message = await parent.InsertAsync(requirement);
            if (message is not null) throw new InvalidOperationException(message);

            return requirement;
        }


        /// <summary>
        /// Vygeneruje Omezení požadavků elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Typ (enum ConstraintType)</param>
        /// <param name="status">Stav (enum ElementConstraintStatus)</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nové omezení</returns>
        public static async Task<EntArchElementConstraint> InsertConstraintAsync(this EntArchElement parent, string name, ConstraintType type = ConstraintType.Invariant, ElementConstraintStatus status = ElementConstraintStatus.Approved, string notes = "")
        {
            // Type and status are stored as enum member names. The defaults are an invariant
            // constraint with Approved status.
            EntArchElementConstraint constraint = new EntArchElementConstraint()
            {
                Name = name,
                Type = type.ToString(),
                Status = status.ToString(),
                Notes = notes
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(constraint);
            if (message is not null) throw new InvalidOperationException(message);

            return constraint;
        }


        /// <summary>
        /// Vygeneruje Scénář elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Typ scénáře (enum ScenarioType)</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nový scénář</returns>
        public static async Task<EntArchScenario> InsertScenarioAsync(this EntArchElement parent, string name, ScenarioType type = ScenarioType.BasicPath, string notes = "")
        {
            // The scenario type is stored as the enum member name, BasicPath by default.
            EntArchScenario scenario = new EntArchScenario()
            {
                Name = name,
                Type = type.ToString(),
                Notes = notes
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(scenario);
            if (message is not null) throw new InvalidOperationException(message);

            return scenario;
        }


        /// <summary>
        /// Vygeneruje Soubor elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="path_or_url">Cesta k souboru</param>
        /// <param name="type">Typ souboru (enum FileType)</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nový soubor</returns>
        public static async Task<EntArchFile> InsertFileAsync(this EntArchElement parent, string path_or_url, FileType type, string notes = "")
        {
            // The path or URL is stored in Name, and the file type goes through ToName rather than
            // ToString.
            EntArchFile file = new EntArchFile()
            {
                Name = path_or_url,
                Type = type.ToName(),
                Notes = notes,
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(file);
            if (message is not null) throw new InvalidOperationException(message);

            return file;
        }


        /// <summary>
        /// Vygeneruje Odhad úsilí elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Typ Odhadu úsilí (enum EffortType)</param>
        /// <param name="time">Odhad úsilí v Mandays</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nový odhad</returns>
        public static async Task<EntArchEffort> InsertEffortAsync(this EntArchElement parent, string name, EffortType type = EffortType.Design, double time = 1, string notes = "")
        {
            // Time is taken as given, with no check for zero or negative values.
            EntArchEffort effort = new EntArchEffort()
            {
                Name = name,
                Type = type.ToString(),
                Notes = notes,
                Time = time,
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(effort);
            if (message is not null) throw new InvalidOperationException(message);

            return effort;
        }

        /// <summary>
        /// Vygeneruje Metriku elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Typ metriky (enum MetricType)</param>
        /// <param name="weight">Váha</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nová metrika</returns>
        public static async Task<EntArchMetric> InsertMetricAsync(this EntArchElement parent, string name, MetricType type = MetricType.Cost, double weight = 1, string notes = "")
        {
            // Weight is taken as given, 1 by default, with no range check.
            EntArchMetric metric = new EntArchMetric()
            {
                Name = name,
                Type = type.ToString(),
                Notes = notes,
                Weight = weight,
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(metric);
            if (message is not null) throw new InvalidOperationException(message);

            return metric;
        }

        /// <summary>
        /// Vygeneruje Riziko elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="type">Typ rizika</param>
        /// <param name="weight">Váha</param>
        /// <param name="notes">Poznámky</param>
        /// <returns>Nové riziko</returns>
        public static async Task<EntArchRisk> InsertRiskAsync(this EntArchElement parent, string name, string type = "Cost Risk", double weight = 0, string notes = "")
        {
            // Unlike the other leaves, the risk type is free text, "Cost Risk" by default, and is
            // not checked against any enum.
            EntArchRisk risk = new EntArchRisk()
            {
                Name = name,
                Type = type,
                Notes = notes,
                Weight = weight,
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(risk);
            if (message is not null) throw new InvalidOperationException(message);

            return risk;
        }

        /// <summary>
        /// Vygeneruje Zdroj elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="role">Role</param>
        /// <param name="start">Datum začátku práce</param>
        /// <param name="end">Datum konce práce</param>
        /// <returns>Nový zdroj</returns>
        public static async Task<EntArchResource> InsertResourceAsync(this EntArchElement parent, string name, string role, DateOnly start = new DateOnly(), DateOnly end = new DateOnly())
        {
            // A default DateOnly, which is 0001-01-01, counts as "not given" and is replaced with
            // today. An explicit 0001-01-01 therefore cannot be stored.
            if (start == new DateOnly())
                start = DateOnly.FromDateTime(DateTime.Now);
            // The end date follows the same rule, and start is not checked to come before end.
            if (end == new DateOnly())
                end = DateOnly.FromDateTime(DateTime.Now);
            EntArchResource resource = new EntArchResource()
            {
                Name = name,
                Role = role,
                DateStart = start,
                DateEnd = end
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(resource);
            if (message is not null) throw new InvalidOperationException(message);

            return resource;
        }

        /// <summary>
        /// Vygeneruje Test elementu, pokusí se zaevidovat do databáze.
        /// </summary>
        /// <param name="parent">Element</param>
        /// <param name="name">Název</param>
        /// <param name="testClass">Metoda Black/White box</param>
        /// <param name="testResult">Výsledek průběhu testu</param>
        /// <param name="testType">Typ testu</param>
        /// <param name="runBy">Kdo testovalo</param>
        /// <param name="checkedBy">Kdo schválil</param>
        /// <returns>Nový test</returns>
        public static async Task<EntArchTest> InsertTestAsync(this EntArchElement parent, string name, TestClass testClass = TestClass.Unit, TestResult testResult = TestResult.NotRun, TestType testType = TestType.Standard, string runBy = "", string checkedBy = "")
        {
            // Class is stored as the enum's integer value, Status through ToName and Type through
            // ToString, so changing the numbering of TestClass changes what gets stored.
            EntArchTest test = new EntArchTest() {
                Name = name,
                Class = (int)testClass,
                Status = testResult.ToName(),
                Type = testType.ToString(),
                RunBy = runBy,
                CheckedBy = checkedBy
            };

            // A non-null message from InsertAsync becomes an InvalidOperationException.
            string message = await parent.InsertAsync(test);
            if (message is not null) throw new InvalidOperationException(message);

            return test;
        }

    }
}
