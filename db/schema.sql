-- The hotel database (PostgreSQL), reached by the code through the SQL Server stand-in.
create table hotel (hoteldate date);
create table systeminfor (code varchar primary key, value varchar);
create table rmtype (code varchar primary key, quan int, del int default 0);
create table resydfang (register int primary key, cronum varchar(30), rmtype varchar, arr date, dep date,
    sta smallint, prinotra smallint default 0);
create table account (register int, date date, amount numeric(12,2));

-- Marks the order as acknowledged by the partner for the status type; 0 when an order was updated,
-- 1 when no order has that register and cronum.
create function hy2005_Prinotra_p_resydfang_UpdateStatus(mp_type smallint, mp_cronum varchar, mp_register int)
returns int as $$
begin
    update resydfang set prinotra = mp_type where register = mp_register and cronum = mp_cronum;
    if found then
        return 0;
    end if;
    return 1;
end
$$ language plpgsql;
