-- The per-user LocalDB.db tables that the quarantine and reports pages read; NVInterface applies
-- this at its start.
CREATE TABLE IF NOT EXISTS quarantine (
    id INTEGER PRIMARY KEY,
    original_path TEXT,
    quarantine_path TEXT,
    date_detected TEXT
);

CREATE TABLE IF NOT EXISTS reports (
    date TEXT,
    type TEXT,
    description TEXT,
    status TEXT,
    details TEXT
);
